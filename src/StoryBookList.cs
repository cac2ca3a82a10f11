/*
 * Shows one page of the story book and lets it be swiped sideways. SetPage fills in the subject,
 * the story text and the map image when saved progress unlocks the page; otherwise it shows the
 * lock and question-mark images. The drag handlers move this card with the pointer, together with
 * one neighbouring card from the parent's list. On release they ask the parent to turn the page or
 * to snap back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoryBookList : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public PopBook _parent;

    // Lock Image
    public GameObject bgLock;
    public GameObject queImg;
    public Image imgMap;

    //Text
    public Text txtSubject;
    public Text txtStory;

    Vector3 imgPos;
    Vector3 vecPos;

    float fStart;
    float fEnd;
    RectTransform rt;

    // drag
    Vector3 scrSpace;
    Vector3 offset_0;
    Vector3 offset_1;
    Vector3 offset_2;
    Vector3 curScreenSpace;

    public void SetPage(int iPage)
    {
        // 스토리 진출성 확인
        int iChap = PlayerPrefs.GetInt("iStoryEnd") + 1;
        int iStage = PlayerPrefs.GetInt("iStoryStage");
        // iStoryEnd + 1 is the chapter in progress. Earlier chapters show every page, the chapter
        // in progress shows only pages below iStoryStage, and later chapters are locked. With
        // iStoryEnd 2 and iStoryStage 4, chapter 3 shows pages below 4 and chapter 4 shows none.
        if (GameManager.Instance.iChap < iChap)
        {
            // Text is looked up by the language name plus a suffix, so storyData needs keys such
            // as Korean_Subject and Korean_Story for each language in use.
            txtSubject.text = GameManager.Instance.storyData[GameManager.Instance.iChap][iPage][GameManager.Instance.systemLan + "_Subject"];
            txtStory.text = GameManager.Instance.storyData[GameManager.Instance.iChap][iPage][GameManager.Instance.systemLan + "_Story"];
            // Sprites load from Resources by chapter and page, so chapter 3 page 2 reads Map/3_2.
            imgMap.sprite = Resources.Load<Sprite>("Map/"+ GameManager.Instance.iChap + "_" + iPage);
            if (!imgMap.IsActive()) imgMap.gameObject.SetActive(true);
            bgLock.SetActive(false);
            queImg.SetActive(false);
        }
        else if (GameManager.Instance.iChap == iChap)
        {
            if (iPage < iStage)
            {
                txtSubject.text = GameManager.Instance.storyData[GameManager.Instance.iChap][iPage][GameManager.Instance.systemLan + "_Subject"];
                txtStory.text = GameManager.Instance.storyData[GameManager.Instance.iChap][iPage][GameManager.Instance.systemLan + "_Story"];
                imgMap.sprite = Resources.Load<Sprite>("Map/" + GameManager.Instance.iChap + "_" + iPage);
                if (!imgMap.IsActive()) imgMap.gameObject.SetActive(true);
                bgLock.SetActive(false);
                queImg.SetActive(false);
            }
            else
            {
                txtSubject.text = string.Empty;
                txtStory.text = string.Empty;
                imgMap.gameObject.SetActive(false);
                bgLock.SetActive(true);
                queImg.SetActive(true);
            }
        }
        else
        {
            txtSubject.text = string.Empty;
            txtStory.text = string.Empty;
            imgMap.gameObject.SetActive(false);
            bgLock.SetActive(true);
            queImg.SetActive(true);
        }        
    }

    // 드래그, 스크롤, 터치 방식
    public void OnBeginDrag(PointerEventData eventData)
    {
        fStart = gameObject.transform.localPosition.x;
        // Keeps the card's screen depth and height, so later pointer positions convert to world
        // points in the card's plane and at its vertical position; this limits the drag to the x
        // axis.
        scrSpace = Camera.main.WorldToScreenPoint(transform.position);
        // Each offset is the gap between a card and the pointer, so the cards keep their distance
        // from the pointer rather than jumping to it.
        offset_0 = _parent.list[0].transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, scrSpace.y, scrSpace.z));
        offset_1 = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, scrSpace.y, scrSpace.z));
        offset_2 = _parent.list[2].transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, scrSpace.y, scrSpace.z));
    }

    public void OnDrag(PointerEventData eventData)
    {
        curScreenSpace = new Vector3(Input.mousePosition.x, scrSpace.y, scrSpace.z);
        transform.position = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset_1;
        fEnd = gameObject.transform.localPosition.x;
        // Moving right drags list[0] along unless this is page 1; moving left drags list[2] along
        // unless this is the last page.
        if (fEnd > fStart)
        {
            if (_parent.iPage != 1)
            {
                _parent.list[0].transform.position = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset_0;
            }
        }
        else if (fEnd < fStart)
        {
            if (_parent.iPage != _parent.iTotalPage)
            {
                _parent.list[2].transform.position = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset_2;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        fEnd = gameObject.transform.localPosition.x;
        // Direction is the sign of the total change in local x since OnBeginDrag; with no change
        // neither branch runs and no page call is made.
        if (fEnd > fStart)
        {
            // At either end, a drag outward calls PageBackMovePos instead of turning the page.
            if (_parent.iPage == 1)
            {
                _parent.PageBackMovePos();
            }
            else
            {
                _parent.PageMoveLeft();
            }
        }
        else if (fEnd < fStart)
        {
            if (_parent.iPage == _parent.iTotalPage)
            {
                _parent.PageBackMovePos();
            }
            else
            {
                _parent.PageMoveRight();
            }
        }
    }
}
