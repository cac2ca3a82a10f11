/*
 * Relays mouse presses on this object to the DragPen on its parent: a press sets the pen mode, and
 * a release ends the drag.
 */
using UnityEngine;

public class DragBtnDown : MonoBehaviour
{
    public void OnMouseDown()
    {
        // The object's name must contain an underscore; the text after the first underscore
        // becomes the mode, so "Btn_M" gives "M".
        string[] names = transform.name.Split('_');
        transform.parent.GetComponent<DragPen>().SetMode(names[1]);
    }

    public void OnMouseUp()
    {
        transform.parent.GetComponent<DragPen>().DragBtnUp();
    }
}
