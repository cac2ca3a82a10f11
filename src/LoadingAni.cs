/*
 * Rotates the object about the negative z axis at 90 degrees per second.
 */
using UnityEngine;



public class LoadingAni : MonoBehaviour {


    void Update()
    {
        this.transform.Rotate(Vector3.back * Time.deltaTime * 90);
    }
}
