/*
 * On release, passes its own GameObject to the parent NormalList's SelectListBtn.
 */
using UnityEngine;

public class NormalListOne : MonoBehaviour {

    private Vector3 vecStart;

    private void OnMouseUp()
    {
        base.transform.parent.GetComponent<NormalList>().SelectListBtn(this.gameObject);
    }
}
