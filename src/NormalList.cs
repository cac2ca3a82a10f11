/*
 * Shows one page of 15 puzzle entries for the current set and lets the user swipe between pages.
 * Start caches the children ListOne_1..ListOne_15 with their preview image and save icon, and
 * SetList fills them from GameManager for a given page. A cleared entry shows its name and a
 * preview cropped from texNormal; any other entry shows its size and, if it is the saved puzzle, a
 * save icon. Dragging moves list_1 and list_2 horizontally with the pointer; on release, this
 * object's x is compared to its start value to ask Sub21Manager for a page change or a snap back.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NormalList : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject list_1;
    public GameObject list_2;
    public Sprite bgOn;
    public Sprite bgOff;
    /// <summary>
    /// Index i holds ListOne_(i+1); imgList and saveList use the same index for that entry's
    /// children.
    /// </summary>
    GameObject[] aList = new GameObject[15];
    List<GameObject> imgList = new List<GameObject>();
    List<GameObject> saveList = new List<GameObject>();
    private float fStart;
    private float fEnd;

    private Vector3 scrSpace_1;
    private Vector3 offset_1;
    private Vector3 curScreenSpace_1;

    private Vector3 scrSpace_2;
    private Vector3 offset_2;
    private Vector3 curScreenSpace_2;
    
    private bool bDragStart;

    private RectTransform rt_1;
    private RectTransform rt_2;

    public Sub21Manager sub21;

    void Start ()
    {
        bDragStart = false;
        rt_1 = list_1.GetComponent<RectTransform>();
        rt_2 = list_2.GetComponent<RectTransform>();
        for (int a = 1; a < 16; a++)
        {
            aList[a - 1] = this.gameObject.GetComponent<Transform>().Find("ListOne_" + a).gameObject;
            imgList.Add(aList[a - 1].GetComponent<Transform>().Find("Image").gameObject);
            saveList.Add(aList[a - 1].GetComponent<Transform>().Find("SaveIcon").gameObject);
        }
    }

    public void SetList(int iPage)
    {
        // 이어하기 기능 체크: 저장된 값이 있으면 인디케이터 표시
        bool bCheck = false;
        string sIdx = string.Empty;
        // The save string is split on underscores, and fields 1, 2 and 3 are read as mode, set and
        // puzzle index.
        if (PlayerPrefs.GetString("sSaveData") != string.Empty)
        {
            string[] sSaveData = PlayerPrefs.GetString("sSaveData").Split('_');
            // The save marker shows only when both the mode and the set match.
            if(GameManager.Instance.iMode.ToString() == sSaveData[1] && GameManager.Instance.iSet.ToString() == sSaveData[2])
            {
                bCheck = true;
            }
            if(bCheck)
            {
                sIdx = sSaveData[3];
            }
        }


        // Cleared puzzle numbers come back as strings, so each entry's index is compared with
        // ToString.
        List<string> temp = GameManager.Instance.getNormalSetClear(GameManager.Instance.iSet);
        for (int a = 1; a < 16; a++)
        {
            // Icons are cleared first, so a marker from the previously shown page doesn't stay on.
            if(saveList[a-1].activeInHierarchy)
            {
                saveList[a - 1].SetActive(false);
            }
            // Turns the slot into a puzzle index starting at 1: slot 3 on page 2 is 3 + 15 = 18.
            int tempIdx = a + (iPage - 1) * 15;
            int iW = GameManager.Instance.nDataList[GameManager.Instance.iSet][tempIdx].iW;
            int iH = GameManager.Instance.nDataList[GameManager.Instance.iSet][tempIdx].iH;
            int iX = GameManager.Instance.nDataList[GameManager.Instance.iSet][tempIdx].iX;
            int iY = GameManager.Instance.nDataList[GameManager.Instance.iSet][tempIdx].iY;
            int texHeight = GameManager.Instance.texNormal.height;

			if (temp.Contains (tempIdx.ToString()))
            {
                aList[a-1].GetComponent<Image>().sprite = bgOn;
				string sName;
                if(GameManager.Instance.systemLan == "Korean")
                {
					sName = GameManager.Instance.nDataList[GameManager.Instance.iSet][tempIdx].sKor;
                }
                else
                {
					sName = GameManager.Instance.nDataList[GameManager.Instance.iSet][tempIdx].sEng;
				}


				aList[a-1].GetComponent<Transform>().Find("TxtSubject").gameObject.GetComponent<Text>().text = sName;

				aList[a-1].GetComponent<Transform>().Find("TxtSize").gameObject.GetComponent<Text>().text = string.Empty;
				imgList[a-1].SetActive(true);
                // The y is flipped to bottom-up texture coordinates: with texture height 512, iY
                // 40 and iH 20, the rect's y is 452. The rect is iW on both sides, so iH only
                // shifts it.
                imgList[a-1].GetComponent<Image>().sprite = Sprite.Create(GameManager.Instance.texNormal,new Rect(iX, texHeight - iY - iH, iW, iW), new Vector2(0, 0));
			}
			else
            {
                // The save icon can appear only on an entry that isn't cleared.
                if(bCheck && tempIdx.ToString() == sIdx)
                {
                    saveList[a-1].SetActive(true);
                }
                aList[a-1].GetComponent<Image>().sprite = bgOff;
                aList[a-1].GetComponent<Transform>().Find("TxtSubject").gameObject.GetComponent<Text>().text = string.Empty;
                // The size label uses iW for both numbers.
                aList[a-1].GetComponent<Transform>().Find("TxtSize").gameObject.GetComponent<Text>().text = iW + "x" + iW;
                imgList[a-1].SetActive(false);
            }

        }
    }

    public void SelectListBtn(GameObject obj)
    {
        if(sub21.bPopMode == true)
        {
            return;
        }
        // Taps are ignored while Sub21's popup is open or while a drag is under way.
        if(bDragStart == true)
        {
            return;
        }

        GameManager.Instance.EffectSoundPlay("Btn");
        // Entry names end in _N, so on page 2, ListOne_4 becomes stage 4 + 15 = 19; iStage is set
        // before GetDataNormal is called.
        GameManager.Instance.iStage = int.Parse(obj.name.Split('_')[1]) + ((GameManager.Instance.iNowPage - 1) * 15);
        GameManager.Instance.GetDataNormal();
    }




    public void OnBeginDrag(PointerEventData eventData)
    {
        bDragStart = true;
        // OnEndDrag compares this starting x with the final one to choose a direction.
        fStart = this.transform.localPosition.x;


        // For each list, keeps its screen y and depth and the offset from the pointer. The list
        // then follows only horizontal pointer movement, without snapping its origin to the
        // pointer.
        scrSpace_1 = Camera.main.WorldToScreenPoint(rt_1.position);
        offset_1 = rt_1.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,scrSpace_1.y,scrSpace_1.z));

        scrSpace_2 = Camera.main.WorldToScreenPoint(rt_2.position);
        offset_2 = rt_2.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, scrSpace_2.y, scrSpace_2.z));


    }

    public void OnDrag(PointerEventData eventData)
    {
        curScreenSpace_1 = new Vector3(Input.mousePosition.x, scrSpace_1.y, scrSpace_1.z);
        rt_1.position = Camera.main.ScreenToWorldPoint(curScreenSpace_1) + offset_1;

        curScreenSpace_2 = new Vector3(Input.mousePosition.x, scrSpace_2.y, scrSpace_2.z);
        rt_2.position = Camera.main.ScreenToWorldPoint(curScreenSpace_2) + offset_2;

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        bDragStart = false;
        fEnd = this.transform.localPosition.x;
        // A rise in x asks for the previous page and a fall asks for the next; at page 1 or page 2
        // the blocked side only snaps back. An unchanged x makes no call.
        if (fEnd > fStart)
        {
            if (sub21.iPage == 1)
            {
                sub21.PageBackMovePos();
            }
            else
            {
                sub21.PageMoveLeft();
            }
        }
        else if (fEnd < fStart)
        {
            if (sub21.iPage == 2)
            {
                sub21.PageBackMovePos();
            }
            else
            {
                sub21.PageMoveRight();
            }
        }
    }
}
