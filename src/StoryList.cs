/*
 * Shows one stage of a story chapter as a square picture divided into a grid of sections, and lets
 * the player swipe between stages and tap a section to open it. SetPage cuts the stage's area out
 * of GameManager.texStory. For the stage in progress, it blanks the sections not yet cleared,
 * draws a question-mark tile over them on a separate overlay and places a save icon on the saved
 * section. ClickedImage turns a tap into a section number and starts it, and BgLockClick explains
 * a locked stage. The drag handlers move the cards and hand page turns to sub22.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoryList : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Sub22Manager sub22;

    // Lock Image
    public GameObject bgLock;
    public GameObject saveIcon;
    public Image imgMap;
    public Image imgLine;
    public Image imgBg;

    public Text txtSize;
    public Text txtName;

    /// <summary>
    /// Display size of the grid in UI units, the size of one cell in those units, and the number of
    /// cells per side. SetPage sets all three and ClickedImage reads them.
    /// </summary>
    int iMapSize;
    int iBlockSize;
    int iSplit;

    /// <summary>
    /// Question-mark tiles for 5, 6, 8 and 9 sections per side. SetPage copies all pixels of the
    /// chosen tile into one overlay cell, so each tile needs at least iBlockSize by iBlockSize
    /// pixels for its grid.
    /// </summary>
    public Texture2D q5;
    public Texture2D q6;
    public Texture2D q8;
    public Texture2D q9;

    List<string> aClear;
    Texture2D tex;
    Texture2D texLine;
    Texture2D texQue;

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

    public void ClickedImage()
    {
        // Converts the pointer into imgMap's local space, which the next two lines treat as
        // centred; x is then measured from the left edge and y downward from the top edge.
        vecPos = imgMap.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        float x = vecPos.x + iMapSize/2;
        float y = iMapSize - (vecPos.y + iMapSize/2);
        // Taps outside the square are ignored before any state is changed.
        if (x > iMapSize || y > iMapSize || x < 0f || y < 0f) return;

        // 스토리 진출성 확인
        int iChap = PlayerPrefs.GetInt("iStoryEnd") + 1;
        int iStage = PlayerPrefs.GetInt("iStoryStage");
                
        // Example: iMapSize 400 with 5 cells per side gives 80-unit cells. A local point (10, -10)
        // gives x 210 and y 210, so row 2, column 2 and section 2*5+2+1 = 13, which is the same
        // numbering SetPage uses.
        int iRow = (int)(y / iBlockSize);
        int iCol = (int)(x / iBlockSize);
        // iStage and iSection are written and the sound plays even when the stage is locked and
        // nothing opens.
        GameManager.Instance.iStage = sub22.iPage;
        GameManager.Instance.iSection = iRow * iSplit + iCol + 1;

        GameManager.Instance.EffectSoundPlay("Btn");

        if (GameManager.Instance.iChap < iChap)
        {
            GameManager.Instance.GetDataStory();
        }
        else if (GameManager.Instance.iChap == iChap)
        {
            // Unlike in SetPage, the stage equal to iStoryStage also opens here, since it is the
            // one in progress.
            if (sub22.iPage <= iStage)
            {
                GameManager.Instance.GetDataStory();
            }
        }
    }

    public void BgLockClick()
    {
        GameManager.Instance.EffectSoundPlay("Btn");

        // Shows the shared alert popup with Korean text when the system language is Korean and
        // English for any other language, then pops its BgImg in from half size.
        sub22.alertPop.SetActive(true);
        GameObject bgImg = sub22.alertPop.transform.Find("BgImg").gameObject;
        if(GameManager.Instance.systemLan == "Korean")
        {
            bgImg.transform.Find("Text").GetComponent<Text>().text = "이전 STAGE를 먼저 진행해 주세요.";
        }
        else
        {
            bgImg.transform.Find("Text").GetComponent<Text>().text = "Please proceed to\nthe previous STAGE first.";
        }
        iTween.ScaleFrom(bgImg, new Vector3(0.5f, 0.5f, 1f), 0.2f);
    }

    public void SetPage(int iPage)
    {
        // 최초 이미지 로드
        int height = GameManager.Instance.texStory.height;
        int iWidth = GameManager.Instance.sDataList[GameManager.Instance.iChap][iPage].iW;
        int iHeight = GameManager.Instance.sDataList[GameManager.Instance.iChap][iPage].iH;
        int iStartX = GameManager.Instance.sDataList[GameManager.Instance.iChap][iPage].iX;
        int iStartY = GameManager.Instance.sDataList[GameManager.Instance.iChap][iPage].iY;
        int iImgSize = GameManager.Instance.sDataList[GameManager.Instance.iChap][iPage].iSize;

        // Cells per side is the stage height divided by the size of one section in the source
        // texture.
        iSplit = GameManager.Instance.sDataList[GameManager.Instance.iChap][iPage].iH / iImgSize;
        // One section's worth of texAlpha pixels, used to wipe uncleared sections out of the copy
        // of the picture.
        Color[] colorEmpty = GameManager.Instance.texAlpha.GetPixels(0, 0, iImgSize, iImgSize);

        txtSize.text = iImgSize + "x" + iImgSize;
        txtName.text = GameManager.Instance.storyData[GameManager.Instance.iChap][iPage][GameManager.Instance.systemLan + "_Subject"];

        // Each map size divides evenly by its split: 400/5 = 80, 400/8 = 50, 402/6 = 67, and 405/9
        // = 45 in the remaining case. This keeps the overlay cells whole pixels that tile the map
        // exactly.
        if (iSplit == 5 || iSplit == 8)
            iMapSize = 400;
        else if (iSplit == 6)
            iMapSize = 402;
        else
            iMapSize = 405;
        iBlockSize = iMapSize / iSplit;
        Vector2 vec = new Vector2(iMapSize, iMapSize);

        // The overlay texture is destroyed and rebuilt on every call, so the texture from the
        // previous page is not left behind.
        if (texLine != null) Destroy(texLine);
        texLine = new Texture2D(iMapSize, iMapSize, TextureFormat.ARGB32, false);
        Color[] colorEmptyBlock = GameManager.Instance.texAlpha.GetPixels(0, 0, iBlockSize, iBlockSize);
        // A split other than 5, 6, 8 or 9 leaves texQue as it was.
        if (iSplit == 5)
        {
            texQue = q5;
        }
        else if (iSplit == 6)
        {
            texQue = q6;
        }
        else if (iSplit == 8)
        {
            texQue = q8;
        }
        else if (iSplit == 9)
        {
            texQue = q9;
        }
        // end

        int iChap = PlayerPrefs.GetInt("iStoryEnd") + 1;
        int iStage = PlayerPrefs.GetInt("iStoryStage");

        saveIcon.SetActive(false);
        // Same unlock rule as in StoryBookList.SetPage: earlier chapters and stages below
        // iStoryStage show the plain picture, the stage equal to it shows progress, and anything
        // later shows bgLock.
        if (GameManager.Instance.iChap < iChap)
        {
            // Stage coordinates count Y from the top while texture coordinates count from the
            // bottom, so the bottom edge is height - iStartY - iHeight; the rectangle is iWidth on
            // both sides.
            imgMap.sprite = Sprite.Create(GameManager.Instance.texStory, new Rect(iStartX, height - iStartY - iHeight, iWidth, iWidth), new Vector2(0f, 0f));
            imgMap.GetComponent<RectTransform>().sizeDelta = vec;
            imgMap.gameObject.SetActive(true);

            imgBg.GetComponent<RectTransform>().sizeDelta = vec;
            imgBg.gameObject.SetActive(true);

            imgLine.gameObject.SetActive(false);
            bgLock.SetActive(false);
        }
        else if (GameManager.Instance.iChap == iChap)
        {
            if(iPage < iStage)
            {
                imgMap.sprite = Sprite.Create(GameManager.Instance.texStory, new Rect(iStartX, height - iStartY - iHeight, iWidth, iWidth), new Vector2(0f, 0f));
                imgMap.GetComponent<RectTransform>().sizeDelta = vec;
                imgMap.gameObject.SetActive(true);

                imgBg.GetComponent<RectTransform>().sizeDelta = vec;
                imgBg.gameObject.SetActive(true);

                imgLine.gameObject.SetActive(false);
                bgLock.SetActive(false);
            }
            else if (iPage == iStage)
            {
                // 저장 기록 확인
                bool bSave = false;
                string saveSection = string.Empty;
                if (PlayerPrefs.GetString("sSaveData") != string.Empty)
                {
                    // Save data is split on underscores; fields 1 to 3 are compared with the mode,
                    // the chapter and this stage, and field 4 is taken as the saved section.
                    string[] temp = PlayerPrefs.GetString("sSaveData").Split(new char[] { '_' });
                    // The save icon shows only when the mode, the chapter and this stage all match.
                    if (GameManager.Instance.iMode.ToString() == temp[1] && GameManager.Instance.iChap.ToString() == temp[2] && iPage.ToString() == temp[3])
                    {
                        bSave = true;
                    }
                    if (bSave)
                    {
                        saveSection = temp[4];
                    }
                }

                // Section numbers already cleared, stored as strings.
                aClear = GameManager.Instance.getStoryClearSection();

                if (tex != null) Destroy(tex);
                tex = new Texture2D(iWidth, iWidth, TextureFormat.ARGB32, false);
                tex.filterMode = FilterMode.Point;
                // Works on a copy of the stage area, so clearing cells leaves GameManager.texStory
                // untouched.
                tex.SetPixels(GameManager.Instance.texStory.GetPixels(iStartX, height - iStartY - iHeight, iWidth, iWidth));
                int cnt = 0;
                // Despite the names, x walks rows from the top and y walks columns. cnt therefore
                // numbers the sections left to right and top to bottom from 1, matching
                // ClickedImage.
                for (int x = 0; x < iSplit; x++)
                {
                    for (int y = 0; y < iSplit; y++)
                    {
                        cnt++;
                        // A cleared section keeps its picture and gets a texAlpha cell on the
                        // overlay. An uncleared one has its picture blanked and the question tile
                        // drawn over it.
                        if (aClear.Contains(cnt.ToString()))
                        {
                            // Rows are flipped because texture rows count from the bottom: on a
                            // 400 map with 80-unit cells, row 0 starts at y 320.
                            texLine.SetPixels(y * iBlockSize, iMapSize - (x + 1) * iBlockSize, iBlockSize, iBlockSize, colorEmptyBlock);
                        }
                        else
                        {
                            tex.SetPixels(y * iImgSize, iWidth - (x + 1) * iImgSize, iImgSize, iImgSize, colorEmpty);
                            texLine.SetPixels(y * iBlockSize, iMapSize - (x + 1) * iBlockSize, iBlockSize, iBlockSize, texQue.GetPixels());
                            // The icon appears only if the saved section is still uncleared.
                            if (bSave && cnt.ToString() == saveSection)
                            {
                                saveIcon.SetActive(true);
                                // Centres the icon across its cell, with the map centre as origin,
                                // and puts it 12 units above the cell's bottom edge.
                                saveIcon.transform.localPosition = new Vector3((y + 0.5f) * iBlockSize - iMapSize * 0.5f, iMapSize * 0.5f + 12f - (x + 1) * iBlockSize, 0f);
                            }
                        }
                    }
                }
                // Apply uploads the pixel edits; without it the sprites would show the textures as
                // they were before the loop.
                tex.Apply();
                texLine.Apply();

                imgMap.sprite = Sprite.Create(tex, new Rect(0, 0, iWidth, iWidth), new Vector2(0.5f, 0.5f));
                imgMap.GetComponent<RectTransform>().sizeDelta = vec;
                imgMap.gameObject.SetActive(true);

                imgBg.GetComponent<RectTransform>().sizeDelta = vec;
                imgBg.gameObject.SetActive(true);

                // The overlay sprite spans iBlockSize*iSplit, which equals iMapSize for each size
                // chosen above.
                imgLine.sprite = Sprite.Create(texLine, new Rect(0, 0, iBlockSize * iSplit, iBlockSize * iSplit), new Vector2(0.5f, 0.5f));
                imgLine.gameObject.SetActive(true);
                imgLine.GetComponent<RectTransform>().sizeDelta = vec;
                bgLock.SetActive(false);
            }
            else
            {
                imgMap.gameObject.SetActive(false);
                imgBg.gameObject.SetActive(false);
                imgLine.gameObject.SetActive(false);
                bgLock.SetActive(true);
            }
        }
        else
        {
            imgMap.gameObject.SetActive(false);
            imgBg.gameObject.SetActive(false);
            imgLine.gameObject.SetActive(false);
            bgLock.SetActive(true);
        }
    }

    // 드래그, 스크롤, 터치 방식
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Same drag logic as StoryBookList: pointer offsets are taken in this card's screen plane
        // and at its height so only x changes, and the parent's list[0] or list[2] card follows
        // depending on the direction.
        fStart = gameObject.transform.localPosition.x;
        scrSpace = Camera.main.WorldToScreenPoint(transform.position);

        offset_0 = sub22.list[0].transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, scrSpace.y, scrSpace.z));
        offset_1 = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, scrSpace.y, scrSpace.z));
        offset_2 = sub22.list[2].transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, scrSpace.y, scrSpace.z));
    }

    public void OnDrag(PointerEventData eventData)
    {
        curScreenSpace = new Vector3(Input.mousePosition.x, scrSpace.y, scrSpace.z);
        transform.position = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset_1;
        fEnd = gameObject.transform.localPosition.x;
        if (fEnd > fStart)
        {
            if (sub22.iPage != 1)
            {
                sub22.list[0].transform.position = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset_0;
            }
        }
        else if (fEnd < fStart)
        {
            if (sub22.iPage != sub22.iTotalPage)
            {
                sub22.list[2].transform.position = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset_2;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        fEnd = gameObject.transform.localPosition.x;
        // Outward drags at page 1 or at iTotalPage snap back through PageBackMovePos; a drag with
        // no movement calls nothing.
        if (fEnd > fStart)
        {
            if(sub22.iPage == 1)
            {
                sub22.PageBackMovePos();
            }
            else
            {
                sub22.PageMoveLeft();
            }
        }
        else if (fEnd < fStart)
        {
            if (sub22.iPage == sub22.iTotalPage)
            {
                sub22.PageBackMovePos();
            }
            else
            {
                sub22.PageMoveRight();
            }
        }
    }
}
