/*
 * Moves its RectTransform to local position (-600, 0, 0) when HintAniEnd is called.
 */
using UnityEngine;

public class HintAni : MonoBehaviour {
    public void HintAniEnd()
    {
        this.transform.GetComponent<RectTransform>().localPosition = new Vector3(-600, 0, 0);
    }
}
