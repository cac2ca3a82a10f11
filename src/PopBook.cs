/*
 * Runs a paged story-book popup with three StoryBookList panels, held in list as previous, current
 * and next at local x -570, 0 and 570. StartSet copies the page and page count from Sub22Manager,
 * lowers the page to the count if it is higher, and fills the panels. A page move tweens two
 * panels over 0.2 s; on completion the list is rotated so the indices again mean previous, current
 * and next, and the incoming side is refilled. bClickable blocks new moves until the completion
 * callback runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PopBook : MonoBehaviour {
    [HideInInspector]
    public int iTotalPage;
    [HideInInspector]
    public int iPage;
    public Sub22Manager sub22;
    public Text txtPage;
    public Text txtChap;
    public Text txtSubject;
    public Button btnLeft;
    public Button btnRight;

    bool bClickable;

    /// <summary>
    /// Indices 0 to 2 name roles, not fixed objects, because the tween callbacks rotate the order.
    /// </summary>
    public List<GameObject> list;
    private float fTweenTime = 0.2f;


    public void StartSet()
    {
        txtChap.text = "CHAPTER " + GameManager.Instance.iChap;
        txtSubject.text = GameManager.Instance.dicChapterTitle[GameManager.Instance.systemLan][GameManager.Instance.iChap - 1];
        iPage = sub22.iPage;
        iTotalPage = sub22.iTotalPage;
        // A page past the end, such as 5 of 4, is set to the last page.
        if(iPage > iTotalPage)
        {
            iPage = iTotalPage;
            
        }
        ResetStoryList();
        bClickable = true;
        txtPage.text = iPage + "/" + iTotalPage;
    }

    public void ResetStoryList()
    {
        list[1].GetComponent<StoryBookList>().SetPage(iPage);
        // Neighbour panels are hidden at either end: no previous panel exists on page 1 and no
        // next panel on the last page.
        if(iPage != 1)
        {
            list[0].GetComponent<StoryBookList>().SetPage(iPage - 1);
            list[0].SetActive(true);
        }
        else
        {
            list[0].SetActive(false);
        }
        if(iPage != iTotalPage)
        {
            list[2].GetComponent<StoryBookList>().SetPage(iPage + 1);
            list[2].SetActive(true);
        }
        else
        {
            list[2].SetActive(false);
        }
        // Positions are reset even for hidden panels, so they are already in place when shown.
        list[0].transform.localPosition = new Vector3(-570,154,0);
        list[1].transform.localPosition = new Vector3(0,154,0);
        list[2].transform.localPosition = new Vector3(570,154,0);
    }

    public void PageMoveRight()
    {
        if(!bClickable)
        {
            return;
        }
        if(iPage == iTotalPage)
        {
            return;
        }
        GameManager.Instance.EffectSoundPlay("Btn");
        bClickable = false;
        iTween.MoveTo(list[1], iTween.Hash("x", -570,  "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true));
        // Only the incoming panel's tween has a callback; both tweens share fTweenTime, so the
        // rotation happens once the pair finishes.
        iTween.MoveTo(list[2], iTween.Hash("x", 0, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true, "oncomplete", "TweenMoveEndRight", "oncompletetarget", this.gameObject));
    }

    public void PageMoveLeft()
    {
        if(!bClickable)
        {
            return;
        }
        if(iPage == 1)
        {
            return;
        }
        GameManager.Instance.EffectSoundPlay("Btn");
        bClickable = false;
        iTween.MoveTo(list[1], iTween.Hash("x", 570, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true));
        iTween.MoveTo(list[0], iTween.Hash("x", 0, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true, "oncomplete", "TweenMoveEndLeft", "oncompletetarget", this.gameObject));
    }

    public void TweenMoveEndRight()
    {
        iPage += 1;
        // Turns [prev, cur, next] into [cur, next, prev]; the old previous panel is reused as the
        // new next, refilled with iPage + 1 and moved to x 570.
        GameObject backObj = list[0];
        list.RemoveAt(0);
        list.Add(backObj);
        if (iPage != iTotalPage)
        {
            if (!list[2].activeInHierarchy)
            {
                list[2].SetActive(true);
            }
            list[2].GetComponent<StoryBookList>().SetPage(iPage + 1);
        }
        else
        {
            list[2].SetActive(false);
        }
        list[2].transform.localPosition = new Vector3(570, 154, 0);        
        bClickable = true;
        txtPage.text = iPage + "/" + iTotalPage;

    }

    public void TweenMoveEndLeft()
    {
        iPage -= 1;
        // Mirror of the right move: [prev, cur, next] becomes [next, prev, cur], and the reused
        // panel is refilled with iPage - 1 and moved to x -570.
        GameObject frontObj = list[2];
        list.RemoveAt(2);
        list.Insert(0,frontObj);

        if (iPage != 1)
        {
            if (!list[0].activeInHierarchy)
            {
                list[0].SetActive(true);
            }
            list[0].GetComponent<StoryBookList>().SetPage(iPage - 1);

        }
        else
        {
            list[0].SetActive(false);
        }
        list[0].transform.localPosition = new Vector3(-570, 154, 0);
        
        bClickable = true;
        txtPage.text = iPage + "/" + iTotalPage;
    }

    public void PageBackMovePos()
    {
        // Returns the current panel to x 0 without changing the page; TweenMoveEndBack re-enables
        // clicks when the tween ends.
        iTween.MoveTo(list[1], iTween.Hash("x", 0, "easeType", "easeOutExpo", "time", fTweenTime, "islocal", true, "oncomplete", "TweenMoveEndBack", "oncompletetarget", this.gameObject));
    }

    private void TweenMoveEndBack()
    {
        bClickable = true;
    }

    public void CloseBtn()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        this.gameObject.SetActive(false);
        // Closing hides the book and shows Sub22Manager's goMain again.
        sub22.goMain.SetActive(true);
    }






}
