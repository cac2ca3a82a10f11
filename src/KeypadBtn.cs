/*
 * Handles the keypad buttons of the game scene; every button reads and writes state on the shared
 * GameSceneManager gm. Each button's role comes from its GameObject name: V and X switch between
 * two exclusive modes, and U, D, L and R step a 1-based cursor that wraps within 1..iCol. Pressing
 * an arrow also starts InvokeRepeating on AutoMoveCheck, which keeps stepping the cursor in the
 * stored direction. When a V or X mode is on, each repeated step also calls ChangeDataUp.
 * Releasing a button cancels the repeat. While zoomed in, arrows do not move the cursor; their
 * release shifts the zoom page instead, clamped to 0..iZoomMax.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeypadBtn : MonoBehaviour {
    /// <summary>
    /// Must be assigned before any click, because every handler dereferences it for flags, cursor
    /// indices, sizes and UI references.
    /// </summary>
    public GameSceneManager gm;

    private void OnMouseDown()
    {
        // Input is ignored completely while touch is off or the game has ended; OnMouseUp repeats
        // these guards after cancelling the repeat.
        if(!gm.bTouch)
        {
            return;
        }
        if(gm.bEnd)
        {
            return;
        }
        // The name needs at least one underscore, otherwise indexing [1] throws; a name such as
        // "Key_U" yields the code "U".
        string[] sName = transform.name.Split('_');
        if (sName[1] == "V") // F btn
        {
            if (gm.bTouch == true)
            {
                // Pressing the mode button that is already active does nothing, so the sound and
                // the colour change don't replay.
                if (gm.bFMode == true)
                {
                    return;
                }

                GameManager.Instance.EffectSoundPlay("Btn");
              
                // The two modes are exclusive: the active button is drawn fully opaque and the
                // other at 30% alpha.
                gm.bFMode = true;
                gm.bXMode = false;
                gm.goBtnV.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                gm.goBtnX.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            }
            else
            {
                GameManager.Instance.EffectSoundPlay("Btn");

                gm.bFMode = true;
                gm.bXMode = false;
                gm.ChangeDataUp();
            }
        }
        else if (sName[1] == "X") // X btn
        {
            if (gm.bTouch == true)
            {
                // Mirror of the V branch, with the X button opaque and the V button dimmed.
                if (gm.bXMode == true)
                {
                    return;
                }
                GameManager.Instance.EffectSoundPlay("Btn");

                gm.bFMode = false;
                gm.bXMode = true;
                gm.goBtnV.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                gm.goBtnX.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            }
            else
            {
                GameManager.Instance.EffectSoundPlay("Btn");

                gm.bFMode = false;
                gm.bXMode = true;                
                gm.ChangeDataUp();
            }            
        }
        else if (sName[1] == "U" || sName[1] == "D")
        {
            // Cursor stepping is off while zoomed in; in that state the arrow's release moves the
            // zoom page in OnMouseUp, and no auto-repeat starts.
            if(gm.bZoomIn)
            {
                return;
            }
            // Both directions are cleared so that AutoMoveCheck repeats only the axis of this
            // press.
            gm.iMoveXDir = 0;
            gm.iMoveYDir = 0;

            if (sName[1] == "D")
            {
                // iCol bounds both axes, so the board is treated as square; with iCol 15, D from
                // row 15 wraps to row 1, and U from row 1 wraps to row 15.
                if (gm.iCol == gm.iMoveY)
                {
                    gm.iMoveY = 1;
                }
                else
                {
                    gm.iMoveY += 1;
                }
                gm.iMoveYDir = 1;
            }
            else
            {
                if (gm.iMoveY == 1)
                {
                    gm.iMoveY = gm.iCol;
                }
                else
                {
                    gm.iMoveY -= 1;
                }
                gm.iMoveYDir = -1;
            }
            gm.iStartX = -1;
            gm.iStartY = -1;
            // Converts 1-based cells to pixels with y negated downward; cell (3, 2) with iCellSize
            // 20 puts rtS at (40, -20).
            gm.rtS.localPosition = new Vector3((gm.iMoveX - 1) * gm.iCellSize, -(gm.iMoveY - 1) * gm.iCellSize, 0);
            // rtY tracks only the row, so a vertical step moves just its y; rtX is left alone.
            gm.rtY.localPosition = new Vector3(0, -(gm.iMoveY - 1) * gm.iCellSize, 0);
            if (gm.bTouch == true)
            {
                // After any step, both mode buttons return to full opacity and both modes are
                // cleared, so AutoMoveCheck won't call ChangeDataUp until V or X is pressed again.
                // The selection marker and both guide lines are shown.
                gm.goBtnV.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                gm.goBtnX.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                gm.goSel.SetActive(true);
                gm.lineX.SetActive(true);
                gm.lineY.SetActive(true);
                gm.bXMode = false;
                gm.bFMode = false;
            }

            // Holding the button repeats the step every 0.15 s after a 0.2 s delay; OnMouseUp
            // cancels the repeat.
            InvokeRepeating("AutoMoveCheck", 0.2f, .15f);
        }
        else if (sName[1] == "R" || sName[1] == "L")
        {
            if (gm.bZoomIn)
            {
                return;
            }
            gm.iMoveXDir = 0;
            gm.iMoveYDir = 0;

            if (sName[1] == "R")
            {
                if (gm.iCol == gm.iMoveX)
                {
                    gm.iMoveX = 1;
                }
                else
                {
                    gm.iMoveX += 1;
                }
                gm.iMoveXDir = 1;
            }
            else
            {
                if (gm.iMoveX == 1)
                {
                    gm.iMoveX = gm.iCol;
                }
                else
                {
                    gm.iMoveX -= 1;
                }
                gm.iMoveXDir = -1;
            }
            gm.iStartX = -1;
            gm.iStartY = -1;
            gm.rtS.localPosition = new Vector3((gm.iMoveX - 1) * gm.iCellSize, -(gm.iMoveY - 1) * gm.iCellSize, 0);
            // rtX tracks only the column, so a horizontal step moves just its x.
            gm.rtX.localPosition = new Vector3((gm.iMoveX - 1) * gm.iCellSize, 0, 0);
            if (gm.bTouch == true)
            {
                gm.goBtnV.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                gm.goBtnX.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                gm.goSel.SetActive(true);
                gm.lineX.SetActive(true);
                gm.lineY.SetActive(true);
                gm.bXMode = false;
                gm.bFMode = false;
            }
            InvokeRepeating("AutoMoveCheck", 0.2f, .15f);
        }
    }

    private void OnMouseUp()
    {
        // Cancels any pending AutoMoveCheck before the early returns, so a release always stops
        // the repeat, even after the game ends.
        CancelInvoke();
        if (!gm.bTouch)
        {
            return;
        }
        if (gm.bEnd)
        {
            return;
        }
        string[] sName = transform.name.Split('_');
        if (sName[1] == "V") // F btn
        {
            if (gm.bTouch == false)
            {
                gm.bXMode = false;
                gm.bFMode = false;
            }
        }
        else if (sName[1] == "X") // X btn
        {
            if (gm.bTouch == false)
            {
                gm.bXMode = false;
                gm.bFMode = false;
            }
        }
        else
        {
            // Each zoomed release moves the page by one with no wraparound; at a limit the method
            // returns before the sound plays.
            if (gm.bZoomIn)
            {
                if (sName[1] == "R")
                {
                    if (gm.iZoomX == gm.iZoomMax)
                    {
                        return;
                    }
                    gm.iZoomX += 1;
                }
                else if (sName[1] == "L")
                {
                    if (gm.iZoomX == 0)
                    {
                        return;
                    }
                    gm.iZoomX -= 1;
                }
                else if (sName[1] == "U")
                {
                    if (gm.iZoomY == 0)
                    {
                        return;
                    }
                    gm.iZoomY -= 1;
                }
                else if (sName[1] == "D")
                {
                    if (gm.iZoomY == gm.iZoomMax)
                    {
                        return;
                    }
                    gm.iZoomY += 1;
                }
                // goLine_20 starts from (-20, 20) on a 15-cell board or (-30, 30) on a 20-cell
                // board and moves iLineGap per page. For example, with 20 cells, iZoomX 2, iZoomY
                // 1 and a gap of 10, it sits at (-10, 20). Other board sizes leave it where it is.
                if(gm.iCol == 15)
                {
                    gm.goLine_20.transform.localPosition = new Vector3(-20 + gm.iZoomX * gm.iLineGap, 20 - gm.iZoomY * gm.iLineGap,0);
                }
                else if(gm.iCol == 20)
                {
                    gm.goLine_20.transform.localPosition = new Vector3(-30 + gm.iZoomX * gm.iLineGap, 30 - gm.iZoomY * gm.iLineGap, 0);
                }
                
                // Called after iZoomX and iZoomY have been updated, so it sees the new page.
                gm.SetZoomPageMove();                
            }

            // Plays for every direction release that isn't stopped at a zoom limit, whether zoomed
            // or not.
            GameManager.Instance.EffectSoundPlay("BlockTouch");
        }
    }
    
    /// <summary>
    /// Runs through InvokeRepeating while an arrow is held, after 0.2 s and then every 0.15 s. It
    /// repeats the press's step on whichever axis iMoveXDir or iMoveYDir marks, with the same
    /// wraparound.
    /// </summary>
    void AutoMoveCheck()
    {
        if (gm.iMoveXDir == 1)
        {
            if (gm.iCol == gm.iMoveX)
            {
                gm.iMoveX = 1;
            }
            else
            {
                gm.iMoveX += 1;
            }
            // Only the indicator for the moving axis is repositioned here; rtS follows both axes
            // below.
            gm.rtX.localPosition = new Vector3((gm.iMoveX - 1) * gm.iCellSize, 0, 0);
        }
        else if (gm.iMoveXDir == -1)
        {
            if (gm.iMoveX == 1)
            {
                gm.iMoveX = gm.iCol;
            }
            else
            {
                gm.iMoveX -= 1;
            }
            gm.rtX.localPosition = new Vector3((gm.iMoveX - 1) * gm.iCellSize, 0, 0);
        }

        if (gm.iMoveYDir == 1)
        {
            if (gm.iCol == gm.iMoveY)
            {
                gm.iMoveY = 1;
            }
            else
            {
                gm.iMoveY += 1;
            }
            gm.rtY.localPosition = new Vector3(0, -(gm.iMoveY - 1) * gm.iCellSize, 0);
        }
        else if (gm.iMoveYDir == -1)
        {
            if (gm.iMoveY == 1)
            {
                gm.iMoveY = gm.iCol;
            }
            else
            {
                gm.iMoveY -= 1;
            }
            gm.rtY.localPosition = new Vector3(0, -(gm.iMoveY - 1) * gm.iCellSize, 0);
        }
        gm.rtS.localPosition = new Vector3((gm.iMoveX - 1) * gm.iCellSize, -(gm.iMoveY - 1) * gm.iCellSize, 0);
        // The press itself cleared both modes, so a repeated step calls ChangeDataUp only if V or
        // X was switched on after it.
        if (gm.bFMode == true || gm.bXMode == true)
        {
            gm.ChangeDataUp();
        }
    }
}
