/*
 * Moves a pen over a square grid and drives the shared selection graphics held by
 * GameSceneManager. A press on a child button calls SetMode, which arms the pen. OnBeginDrag
 * records the starting cell and pointer offset, and OnDrag follows the pointer. In mode "M",
 * OnDrag moves a single-cell cursor; in other modes it stretches the selection along one axis from
 * the start cell. DragBtnUp snaps the pen to the final cell, commits through gm.ChangeDataUp
 * unless the mode is "M", collapses the selection and disarms the pen. Cell numbers stored in gm
 * are 1-based, while the pixel maths uses 0-based cells.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragPen : MonoBehaviour,IBeginDragHandler,IDragHandler
{
    public GameSceneManager gm;
    RectTransform rt;

    //Drag
    Vector3 scrSpace;
    /// <summary>
    /// Difference between the pen's world position and the pointer's world position at drag start,
    /// so the pen keeps its grip point instead of jumping to the pointer.
    /// </summary>
    Vector3 offset;
    Vector3 vecRp;
    Vector3 curScreenSpace;

    /// <summary>
    /// "D" once SetMode arms a press, empty after DragBtnUp; OnDrag does nothing while it is empty.
    /// </summary>
    string sMouse;
    [HideInInspector]
    public string sMode;

    int iXOld;
    int iYOld;

    void Awake()
    {
        sMode = string.Empty;
        sMouse = string.Empty;
        rt = gameObject.GetComponent<RectTransform>();
    }

    /// <summary>
    /// The begin handler checks sMode but not sMouse; OnDrag checks both.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (gm.bEnd == true) { return; }
        if (gm.bTouch == false) { return; }
        if (sMode == string.Empty) { return; }

        vecRp = rt.localPosition;
        // Local y grows upward, so rows are negated. Example: with iCellSize 40 and position (90,
        // -130), ix is 2 and iy is 3, which is column 3, row 4 once converted to 1-based.
        int iy = -(int)(vecRp.y / gm.iCellSize);
        int ix = (int)(vecRp.x / gm.iCellSize);

        iXOld = ix;
        iYOld = iy;
        // Start and current cells begin equal, so the selection starts as one cell.
        gm.iMoveX = ix + 1;
        gm.iMoveY = iy + 1;

        gm.sMoveDir = string.Empty;

        gm.iStartX = gm.iMoveX;
        gm.iStartY = gm.iMoveY;

        // Pixel start point; OnDrag compares the pen with it to detect a return near the start and
        // to choose the drag axis.
        gm.iS_x = (int)vecRp.x;
        gm.iS_y = (int)vecRp.y;

        gm.rtS.localPosition = new Vector3(ix * gm.iCellSize, -iy * gm.iCellSize, 0);

        scrSpace = Camera.main.WorldToScreenPoint(rt.position);
        // The pointer is projected at the pen's own screen depth so that both world positions lie
        // in the same plane.
        offset = rt.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, scrSpace.z));

        // The count label appears only for selection modes, 30 units left of and above the pen,
        // starting at one cell.
        if (sMode != "M")
        {
            gm.goSelNum.SetActive(true);
            gm.goSelNum.transform.localPosition = new Vector3(vecRp.x - 30, vecRp.y + 30, 0f);
            gm.textSelNum.text = "1";
        }



    }

    public void OnDrag(PointerEventData eventData)
    {
        if (gm.bEnd == true) { return; }
        if (gm.bTouch == false) { return; }
        if (sMouse == string.Empty) { return; }
        if (sMode == string.Empty) { return; }

        vecRp = rt.localPosition;
        // The board spans x 0 to iBgSize and y 0 to -iBgSize locally; straying more than 50 units
        // outside switches to "M" for the rest of the drag and collapses the selection.
        if (vecRp.x <= -50 || vecRp.x >= gm.iBgSize + 50 || vecRp.y >= 50 || vecRp.y <= -gm.iBgSize - 50)
        {
            //key 패드로 변경
            sMode = "M";
            gm.rtS.sizeDelta = new Vector2(gm.iCellSize, gm.iCellSize);
            gm.goSelNum.SetActive(false);
        }

        int ix, iy;

        curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y, scrSpace.z);
        // Placed before the cell is computed, so the cell always reflects the new pointer
        // position.
        rt.position = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
        vecRp = rt.localPosition;

        iy = -(int)(vecRp.y / gm.iCellSize);
        ix = (int)(vecRp.x / gm.iCellSize);

        // Both axes clamp to iCol - 1, which assumes a square grid; a pen dragged off the board
        // stays on the edge cell.
        if (iy >= gm.iCol) { iy = gm.iCol - 1; }
        if (ix >= gm.iCol) { ix = gm.iCol - 1; }
        if (iy < 0) { iy = 0; }
        if (ix < 0) { ix = 0; }

        if (ix != iXOld || iy != iYOld)
        {
            iXOld = ix;
            iYOld = iy;
        }

        // Mode "M" only moves the guides and the one-cell cursor and never stretches the
        // selection.
        if (sMode == "M")
        {
            gm.rtX.localPosition = new Vector3(ix * gm.iCellSize, 0, 0);
            gm.rtY.localPosition = new Vector3(0, -iy * gm.iCellSize, 0);

            gm.iMoveX = ix + 1;
            gm.iMoveY = iy + 1;
            gm.rtS.localPosition = new Vector3(ix * gm.iCellSize, -iy * gm.iCellSize, 0);
            return;
        }

        // Within half a cell of the start on both axes, the selection collapses back to the start
        // cell.
        if (Mathf.Abs(gm.iS_x - vecRp.x) < gm.iCellSize / 2 && Mathf.Abs(gm.iS_y - vecRp.y) < gm.iCellSize / 2)
        {

            // Set when the selection had been stretched, so its origin must move back to the start
            // cell; a selection already one cell wide keeps its position.
            bool bMove = false;
            //제자리
            if(gm.rtS.sizeDelta.x > gm.iCellSize)
            {
                gm.rtX.localPosition = new Vector3(ix * gm.iCellSize, 0, 0);
                gm.iMoveX = gm.iStartX;
                bMove = true;
            }
            if(gm.rtS.sizeDelta.y > gm.iCellSize)
            {
                gm.rtY.localPosition = new Vector3(0, -iy * gm.iCellSize, 0);
                gm.iMoveY = gm.iStartY;
                bMove = true;
            }
            if (bMove == true)
            {
                gm.rtS.localPosition = new Vector3((gm.iStartX - 1) * gm.iCellSize, -(gm.iStartY - 1) * gm.iCellSize, 0);
            }
            
            
            // sMoveDir is not cleared here, so the axis chosen earlier stays locked until the next
            // OnBeginDrag.
            gm.rtS.sizeDelta = new Vector2(gm.iCellSize, gm.iCellSize);
            gm.textSelNum.text = "" + (Mathf.Abs(gm.iMoveX - gm.iStartX) + 1);

            return;
        }




        // The axis is picked once per drag by the larger displacement from the start. Example:
        // start (100,-100), pen (160,-120) gives |dx| 60 > |dy| 20, so "X"; ties go to "Y".
        if (gm.sMoveDir == string.Empty)
        {
            gm.sMoveDir = "Y";
            if (Mathf.Abs(gm.iS_x - vecRp.x) > Mathf.Abs(gm.iS_y - vecRp.y))
            {
                gm.sMoveDir = "X";
            }
            
        }

        if (gm.sMoveDir == "X")
        {
            gm.rtX.localPosition = new Vector3(ix * gm.iCellSize, 0, 0);
            gm.iMoveX = ix + 1;
            if (gm.iStartX < gm.iMoveX)
            {
                // Rightward growth keeps the origin at the start cell. Example: iStartX 3 and
                // iMoveX 5 give a width of 3 cells.
                gm.rtS.sizeDelta = new Vector2((gm.iMoveX - gm.iStartX + 1) * gm.iCellSize, gm.iCellSize);
            }
            else//왼쪽 이동
            {
                // Moving left shifts the origin to the current cell so the rectangle still reaches
                // back to the start. Example: iStartX 3 and iMoveX 1 put the origin at column 1
                // with a width of 3 cells.
                gm.rtS.localPosition = new Vector3((gm.iMoveX - 1) * gm.iCellSize, -(gm.iStartY - 1) * gm.iCellSize, 0);
                gm.rtS.sizeDelta = new Vector2((gm.iStartX - gm.iMoveX + 1) * gm.iCellSize, gm.iCellSize);
            }
            gm.textSelNum.text = "" + (Mathf.Abs(gm.iMoveX - gm.iStartX) + 1);
        }
        else
        {
            gm.rtY.localPosition = new Vector3(0, -iy * gm.iCellSize, 0);
            gm.iMoveY = iy + 1;
            if (gm.iStartY < gm.iMoveY)
            {
                gm.rtS.sizeDelta = new Vector2(gm.iCellSize, (gm.iMoveY - gm.iStartY + 1) * gm.iCellSize);
            }
            else//위쪽 이동
            {
                gm.rtS.localPosition = new Vector3((gm.iStartX - 1) * gm.iCellSize, -(gm.iMoveY - 1) * gm.iCellSize, 0);
                gm.rtS.sizeDelta = new Vector2(gm.iCellSize, (gm.iStartY - gm.iMoveY + 1) * gm.iCellSize);
            }
            gm.textSelNum.text = "" + (Mathf.Abs(gm.iMoveY - gm.iStartY) + 1);
        }
        gm.goSelNum.transform.localPosition = new Vector3(vecRp.x - 30, vecRp.y + 30, 0f);
    }

    /// <summary>
    /// Ends a drag started through SetMode; without an armed mode it does nothing.
    /// </summary>
    public void DragBtnUp()
    {
        if (gm.bEnd == true) { return; }
        if (sMode == string.Empty) { return; }
        sMouse = string.Empty;

        //해당 칸으로 이동

        SetPos(gm.iMoveX, gm.iMoveY);

        // Only selection modes commit cell data; "M" only relocates the cursor.
        if (sMode != "M")
        {
            //입력
            gm.ChangeDataUp();
        }

        //해당칸 복귀
        gm.rtS.localPosition = new Vector3((gm.iMoveX - 1) * gm.iCellSize, -(gm.iMoveY - 1) * gm.iCellSize, 0);
        // Collapses the selection to the single final cell and aligns both guides with it.
        gm.rtS.sizeDelta = new Vector2(gm.iCellSize, gm.iCellSize);
        gm.rtX.localPosition = new Vector3((gm.iMoveX - 1) * gm.iCellSize, 0, 0);
        gm.rtY.localPosition = new Vector3(0, -(gm.iMoveY - 1) * gm.iCellSize, 0);
        sMode = string.Empty;
        gm.goSelNum.SetActive(false);
        GameManager.Instance.EffectSoundPlay("BlockTouch");
    }

    /// <summary>
    /// Centres the pen in 1-based cell (ix, iy). Example: iCellSize 40 and (3,4) give (100, -140).
    /// </summary>
    public void SetPos(int ix,int iy)
    {
        rt.localPosition = new Vector3((ix-1)* gm.iCellSize+gm.iCellSize/2, -(iy-1)* gm.iCellSize- gm.iCellSize / 2,0);
    }

    public void SetMode(string mode)
    {
        if (gm.bEnd == true) { return; }

        // While gm.bDown is set, the press is ignored and sMode keeps its old value.
        if (gm.bDown == true)
        {
            return;
        }
        sMouse = "D";
        sMode = mode;
    }
}
