using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Board cells are addressed as [row][column], with 0-based indices in the data lists and 1-based
/// cursor fields (iMoveX is a column, iMoveY a row). iCellSize and iBgSize change when zoom
/// toggles, so any code that places UI from a cell index has to run after SetZoomModeChange has set
/// them.
/// </summary>
public class GameSceneManager : MonoBehaviour
{
    //배경을 감싸고 있는 Line
    public GameObject goLineBg;

    //10*10 줌인 하였을 때 보이는 Line
    public GameObject goLineBgZ;

    //키패드 점
    public GameObject goPadImgDot;

    //키패드 X
    public GameObject goPadImgX;

    //키패드 줄선 이미지
    public GameObject goPadImagLine;

    //선택 숫자
    public GameObject goSelNum;

    //줌 인 상태에서 위쪽에 숫자 배경 오브젝트
    public GameObject goZoomNumBgUp;
    //줌 인 상태에서 왼쪽에 숫자 배경 오브젝트
    public GameObject goZoomNumBgLeft;

    //퍼즈 팝업
    public GameObject goPausePop;

    //도움말 팝업
    public GameObject goHelpPop;

    //힌트 애니메이션
    public List<GameObject> hintAni;

    //게임 시작 시 Param
    #region StartParam
    //그리드 사이즈 및 셀 사이즈
    //GameManager.Instance.iPuzzleSize 를 참조하도록 한다
    [HideInInspector]
    public int iCol;

    //셀 크기
    [HideInInspector]
    public int iCellSizeZ;

    //셀 크기
    [HideInInspector]
    public int iCellSize;

    //원래 셀 크기
    [HideInInspector]
    public int iCellSizeOri;

    //배경 사이즈
    [HideInInspector]
    public int iBgSize;

    //줌 배경 사이즈
    [HideInInspector]
    public int iBgSizeZ;

    //원래 배경 사이즈
    [HideInInspector]
    public int iBgSizeOri;

    //라이프 갯수
    [HideInInspector]
    public int iLifeNum;

    //최대 힌트 사용 수
    [HideInInspector]
    public int iMaxHint;

    //사용한 힌트 갯수
    [HideInInspector]
    public int iUseHint;

    //총 정답 수
    [HideInInspector]
    public int iRNum;

    //총 오답 수
    [HideInInspector]
    public int iWNum;

    //뒤로가기 최근 인덱스
    [HideInInspector]
    public int iBackNum;

    //뒤로 가기 최대 수
    [HideInInspector]
    public int iBackMax;

    //인식된 정답 갯수
    [HideInInspector]
    public int iRcount;

    //힌트 개수
    [HideInInspector]
    public int iOnceHintNum;

    //보드판
    public GameObject boardObj;
    //상단 숫자 블럭
    public GameObject topNum;
    //왼쪽 숫자 블럭
    public GameObject leftNum;

    //그리기용 슬롯 Obj
    public GameObject dotImg;

    //그리기용 슬롯 Obj
    public GameObject xImg;

    //줌 숫자 부모 오브젝트
    public GameObject goZoomNumX;    
    /// <summary>
    /// Each of these two parents receives ten copies of pf_zoomText in Awake; SetZoomPosText
    /// renumbers them for the current zoom page, and SetZoomModeChange shows them only while
    /// zoomed.
    /// </summary>
    public GameObject goZoomNumY;

    //마우스 박스
    [HideInInspector]
    public RectTransform rtX;
    /// <summary>
    /// rtX and rtY are the RectTransforms of lineX and lineY, the column and row guide lines. They
    /// are placed at multiples of iCellSize, with y negative because the board grows downward from
    /// its top-left origin.
    /// </summary>
    [HideInInspector]
    public RectTransform rtY;
    /// <summary>
    /// rtS belongs to goSel. Its size measured in cells is what ChangeDataUp reads to decide which
    /// cells an action covers, so every path that commits an action has to leave rtS sized to the
    /// intended selection first.
    /// </summary>
    [HideInInspector]
    public RectTransform rtS;

    //Slot Texture
    Texture2D texDot;

    //XImg Texture
    Texture2D texXImg;
    
    //줌 사용시 보드 가림
    public GameObject goMaskTop;
    /// <summary>
    /// goMask, goMaskTop and goMaskLeft are resized to iBgSize in Awake and SetZoomModeChange, so
    /// while zoomed they crop the stretched board and clue strips to the 10 by 10 window.
    /// </summary>
    public GameObject goMaskLeft;

    //키패드
    public GameObject goPad;

    //손 클릭, 키패드 클릭 버튼
    public GameObject goHand;

    //펜 버튼
    public GameObject goPen;

    //뒤로가기 버튼
    public GameObject goUndo;

    //앞으로 가기 버튼
    public GameObject goRedo;

    //힌트 버튼
    public GameObject goHint;

    //라이프 아이콘 부모 Obj
    public GameObject goLife;

    //버튼들
    //터치시 X, O 버튼
    public GameObject goBtnV;
    /// <summary>
    /// In touch mode the two buttons sit side by side and their alpha shows whether fill (V) or X
    /// mode is active; in keypad mode they move to x 140 and 160 and stay fully opaque.
    /// </summary>
    public GameObject goBtnX;

    //드래그 선표시 라인
    public GameObject lineX;
    /// <summary>
    /// lineX is sized one cell wide and lineY one cell tall; they highlight the cursor's column and
    /// row and are shown or hidden together with goSel.
    /// </summary>
    public GameObject lineY;

    //드래그 사각 영역
    public GameObject goSel;

    //드래그시 펜의 점
    public GameObject goDragPen;

    //줌 버튼
    public GameObject goZoom;

    //보드 마스크
    public GameObject goMask;
    #endregion

    //게임 진행시 Param
    #region UseParam
    //이동 방향
    [HideInInspector]
    public string sMoveDir = string.Empty;

    //현재 선택 위치
    [HideInInspector]
    public int iMoveX;
    /// <summary>
    /// iMoveX and iMoveY are the 1-based cursor or drag end, column and row. While zoomed they hold
    /// positions inside the visible 10 by 10 window until ChangeDataUp adds the page offset.
    /// </summary>
    [HideInInspector]
    public int iMoveY;

    //드래그 시작 위치
    [HideInInspector]
    public int iStartX;
    /// <summary>
    /// iStartX and iStartY are the 1-based cell where a drag began; the drag selection spans from
    /// them to iMoveX/iMoveY. Keypad moves set both to -1 because a keypad action covers a single
    /// cell.
    /// </summary>
    [HideInInspector]
    public int iStartY;

    //드래그 시작 좌표
    [HideInInspector]
    public int iS_x;
    /// <summary>
    /// iS_x and iS_y are the press point in board-local units, truncated to int; CheckMouseDrag
    /// measures movement from here to pick a drag axis.
    /// </summary>
    [HideInInspector]
    public int iS_y;

    //키패드 자동 이동 방향
    [HideInInspector]
    public int iMoveXDir;
    /// <summary>
    /// iMoveXDir and iMoveYDir are -1, 0 or 1 and give the step AutoMoveCheck repeats while an
    /// arrow is held; TouchStart sets the pressed axis and zeroes the other.
    /// </summary>
    [HideInInspector]
    public int iMoveYDir;

    //줌 페이지 위치
    [HideInInspector]
    public int iZoomX;
    /// <summary>
    /// iZoomX and iZoomY are the zoom page along each axis, from 0 to iZoomMax. Each page step
    /// shifts the window by 5 cells, so on a 20 grid pages 0, 1 and 2 start the window at cells 0,
    /// 5 and 10, and the last window covers cells 10 to 19.
    /// </summary>
    [HideInInspector]
    public int iZoomY;
    /// <summary>
    /// iZoomMax is 1 for a 15 grid and 2 for a 20 grid, which keeps the 10-cell window inside the
    /// board: 5 * iZoomMax + 10 equals iCol.
    /// </summary>
    [HideInInspector]
    public int iZoomMax;

    //줌 라인 이동 간격
    [HideInInspector]
    public int iLineGap;

    //키패드 줌 영역 라인
    [HideInInspector]
    public GameObject goLine_20;

    //줌 여부
    [HideInInspector]
    public bool bZoomIn;

    //펜 사용 유무
    [HideInInspector]
    public bool bPenMode;

    //뒤로가는 중인지
    [HideInInspector]
    public bool bNowBack;
    /// <summary>
    /// bEnd is set when the puzzle is won or lost; the board and button handlers return early while
    /// it is true, and StartGame clears it.
    /// </summary>
    [HideInInspector]
    public bool bEnd;

    /// <summary>
    /// bFMode and bXMode choose what ChangeDataUp does: fill or X. In touch mode the V and X
    /// buttons select one of them; in keypad mode each is true only while its button is held, and
    /// with neither set an arrow press only moves the cursor.
    /// </summary>
    [HideInInspector]
    public bool bFMode;
    [HideInInspector]
    public bool bXMode;

    //직접 클릭 여부
    [HideInInspector]
    public bool bTouch;

    //직접 클릭 다운 시작
    [HideInInspector]
    public bool bDown;

    /// <summary>
    /// bPausePop is true while the pause popup is open and blocks board input; Escape in Update,
    /// ClickedBtnRestart and ClickedBtnExit clear it.
    /// </summary>
    [HideInInspector]
    public bool bPausePop;
    #endregion

    //숫자 표시
    [HideInInspector]
    public List<GameObject> listUpNum;
    /// <summary>
    /// listUpNum and listLeftNum keep the instantiated clue label objects, one per column and one
    /// per row, in index order.
    /// </summary>
    [HideInInspector]
    public List<GameObject> listLeftNum;

    //드래그시 선택 하고 있는 칸 개수 표시 텍스트
    [HideInInspector]
    public Text textSelNum;

    /// <summary>
    /// Prefabs for a column clue label, a row clue label and a life icon. The two label prefabs
    /// need a child named NumText with a Text component, because Awake looks it up by that name.
    /// </summary>
    [SerializeField]
    private GameObject pf_top;
    [SerializeField]
    private GameObject pf_left;
    [SerializeField]
    private GameObject pf_life;
    /// <summary>
    /// Text prefab for the zoom window's 1 to 10 position labels.
    /// </summary>
    [SerializeField]
    private Text pf_zoomText;

    //숫자 텍스트
    List<Text> upText;
    /// <summary>
    /// upText and leftText hold the NumText of each clue label, and upBg and leftBg their
    /// background Image, indexed by column and row; the ShowPuzzleNum methods write rich-text clues
    /// and on/off colours into them.
    /// </summary>
    List<Text> leftText;
    List<Text> zoomTextUp;
    List<Text> zoomTextLeft;
    List<Image> upBg;
    List<Image> leftBg;
    /// <summary>
    /// lifeIcon holds iLifeNum icons; StartGame and CheckGameEnd fade them to alpha 0.2 from the
    /// end of the list as wrong fills add up.
    /// </summary>
    List<Image> lifeIcon;

    //퍼즐 정답 데이터
    List<List<int>> aData;

    //가로 숫자 데이터
    List<List<int>> aTxt_L;

    //세로 숫자 데이터
    List<List<int>> aTxt_U;

    //숫자 표시 중첩 방지
    List<string> aXCheck;

    //저장 문자열
    string sSave;

    //플레이 데이터
    List<List<Dictionary<string, int>>> aD;

    //플레이 표시 체크 데이터 2
    List<List<int>> aNo;

    //0 있는 데이터
    List<List<int>> aData2;

    //빈 X 줄 확인
    List<int> aLe;
    /// <summary>
    /// aLe (rows) and aUe (columns) hold 1 for a line that is empty in the answer or counted as
    /// finished, and 0 otherwise; StartGame, the ShowPuzzleNum methods, ChangeDataUp and ShowHint
    /// write them.
    /// </summary>
    List<int> aUe;

    //뒤로가기 배열용 지나간 횟수 체크
    List<Dictionary<string, int>> aYRnum;
    /// <summary>
    /// aXRnum (rows) and aYRnum (columns) each hold a dictionary per line: "iRnum" is the number of
    /// answer cells in that line and "iRnum2" the number of those cells currently filled. A line is
    /// complete when the two are equal.
    /// </summary>
    List<Dictionary<string, int>> aXRnum;

    //뒤로가기 배열용 칸 색깔 숫자화
    Color[] colorXwhite;
    /// <summary>
    /// Pixel arrays copied once from the X icon textures; drawDotX writes each as a block
    /// iCellSizeOri pixels square, row by row, into texXImg.
    /// </summary>
    Color[] colorXred;
    /// <summary>
    /// colorEmpty is an iCellSize-square block cut from GameManager.Instance.texAlpha in Awake,
    /// while iCellSize still equals iCellSizeOri; StartGame and drawDotX use it to blank a cell in
    /// texXImg.
    /// </summary>
    Color[] colorEmpty;

    //뒤로가기 배열
    List<DataBack> aBack;

    //앞으로 가기 배열
    List<DataBack> aDNow;

    //숫자 배경 활성화 된 색깔, 비활성화 된 색깔
    Color numBgColorOn = new Color(45.0f / 255.0f, 53.0f / 255.0f, 30.0f / 255.0f, 0.8f);
    /// <summary>
    /// The two clue background colours differ only in alpha: 0.8 for a line still to solve, 0.2
    /// once all its clues are satisfied.
    /// </summary>
    Color numBgColorOff = new Color(45.0f / 255.0f, 53.0f / 255.0f, 30.0f / 255.0f, 0.2f);

    //숫자 텍스트 색깔
    string textColorOn = "#B8C8B5";
    /// <summary>
    /// Hex colours inserted into Unity rich-text color tags: textColorOn for clues still open,
    /// textColorOff for satisfied clues and for the lone 0 of an empty line.
    /// </summary>
    string textColorOff = "#666941";

    //두 자리 숫자일 때 텍스트 색깔
    string textColorTwo = "#FFCC00";
    
    //줌 IN / OUT
    public Sprite spZoomIn;//돋보기(+)
    /// <summary>
    /// The zoom button shows spZoomIn while zoomed and spZoomOut otherwise.
    /// </summary>
    public Sprite spZoomOut;//돋보기(-)

    //펜 배경 On/Off
    public Sprite spPenOn;//펜 배경속에 펜
    /// <summary>
    /// goPen shows spPenOn while bPenMode is true and spPenOff otherwise.
    /// </summary>
    public Sprite spPenOff;//펜이 삭제되어 있는 배경 

    //손 키패드 변경
    public Sprite spKeyPad;//손
    /// <summary>
    /// goHand shows spKeyPad in touch mode and spTouch in keypad mode.
    /// </summary>
    public Sprite spTouch;//키패드

    //10*10, 15*15, 20*20 에 따른 키패드 표시 icon
    public Sprite spPad_10;
    /// <summary>
    /// goPad uses spPad_10 normally and spPad_15 while zoomed, whatever the grid size.
    /// </summary>
    public Sprite spPad_15;
    //10*10, 15*15, 20*20 에 따른 키패드 표시 Line
    public Sprite spPadGrid_15;
    /// <summary>
    /// Awake gives goPadImagLine spPadGrid_15 for a 15 grid and spPadGrid_20 for any other size.
    /// </summary>
    public Sprite spPadGrid_20;

    //X 이미지
    public Texture2D gameXIcon101;
    /// <summary>
    /// X icons per grid size; Awake reads the first of each pair into colorXwhite and the second
    /// into colorXred.
    /// </summary>
    public Texture2D gameXIcon102;
    public Texture2D gameXIcon151;
    public Texture2D gameXIcon152;
    public Texture2D gameXIcon201;
    public Texture2D gameXIcon202;

    /// <summary>
    /// Sets up the scene once before play. Size-dependent values come first because textures, label
    /// grids and masks are all sized from iCellSize and iCol; StartGame runs near the end, after
    /// the textures, clue label lists and life icons exist, since it paints and fills them.
    /// </summary>
    void Awake()
    {
        // aData is the answer grid indexed [row][column], with 0 for a blank cell and non-zero for
        // a picture cell; the assignment shares GameManager's list rather than copying it.
        iCol = GameManager.Instance.iPuzzleSize;
        aData = GameManager.Instance.aMapData;

        // iBackMax caps how many steps the undo history keeps; ChangeDataUp and ShowHint drop the
        // oldest pair from both lists when it is exceeded.
        iBackMax = 20;
        //최대 힌트 수 3개
        iMaxHint = 3;
        // Zoomed cells are 45 units, so the zoomed 10 by 10 window is 450 units, the same as the
        // full 10 grid.
        iCellSizeZ = 45;

        // Zoom always starts at the top-left page; StartGame resets these again on restart.
        iZoomX = 0;
        iZoomY = 0;
        // Per-size settings: a 10 grid has 5 lives, 45-unit cells, 2 cells per hint and no zoom;
        // 15 has 6 lives, 30-unit cells, 4 cells per hint and one extra zoom page; any other size
        // gets 8 lives, 22-unit cells, 6 cells per hint and two extra pages. Board widths come out
        // at 450, 450 and 440 units.
        if (iCol == 10)
        {
            goZoom.SetActive(false);
            iLifeNum = 5;
            iCellSizeOri = 45;
            iCellSize = 45;
            iOnceHintNum = 2;
            iZoomMax = 0;
        }
        else if (iCol == 15) {
            iLifeNum = 6;
            iCellSizeOri = 30;
            iCellSize = 30;
            iOnceHintNum = 4;
            iZoomMax = 1;
            iLineGap = 40;
        }
        else
        {
            iLifeNum = 8;
            iCellSizeOri = 22;
            iCellSize = 22;
            iOnceHintNum = 6;
            iZoomMax = 2;
            iLineGap = 30;
        }

        // Zoom and pen start off here; StartGame may turn them on again from saved preferences.
        bZoomIn = false;
        bPenMode = false;

        goSelNum.SetActive(false);
        // The count label needs a child named TextNum carrying the Text that CheckMouseDrag
        // updates.
        textSelNum = goSelNum.transform.Find("TextNum").GetComponent<Text>();

        //퍼즐 크기에 따른 키패드 선택 그림
        goPad.GetComponent<Image>().sprite = spPad_10;
        //퍼즐 크기에 따른 키패드 선택 그림의 앞 뒤 이미지 그림.
        if (iCol == 15)
        {
            goPadImagLine.GetComponent<Image>().sprite = spPadGrid_15;
        }
        else
        {
            goPadImagLine.GetComponent<Image>().sprite = spPadGrid_20;
        }        
        // The line overlay and the keypad miniatures appear only while zoomed; SetZoomModeChange
        // turns them on and off.
        goPadImagLine.SetActive(false);

        // goLine_20 has to be a child of goPad named ZoomLine_20; it outlines the zoom window on
        // the keypad miniature and TouchUp moves it per page.
        goLine_20 = goPad.transform.Find("ZoomLine_20").gameObject;
        goLine_20.SetActive(false);

        //X 그림 Texture 생성
        if (iCol == 10)
        {
            // Only sizes 10, 15 and 20 have X icons. The white set marks X'd cells and the red set
            // marks wrong fills in error mode.
            colorXwhite = gameXIcon101.GetPixels();
            colorXred = gameXIcon102.GetPixels();
        }
        else if (iCol == 15)
        {
            colorXwhite = gameXIcon151.GetPixels();
            colorXred = gameXIcon152.GetPixels();
        }
        else if (iCol == 20)
        {
            colorXwhite = gameXIcon201.GetPixels();
            colorXred = gameXIcon202.GetPixels();
        }
        colorEmpty = GameManager.Instance.texAlpha.GetPixels(0, 0, iCellSize, iCellSize);

        // With iCheckError at 1 the life icons replace the undo and redo buttons. Otherwise both
        // buttons start at alpha 0.3, which BtnClickUndo and BtnClickRedo treat as disabled until
        // an edit is recorded.
        if (PlayerPrefs.GetInt("iCheckError") == 1)
        {
            goUndo.SetActive(false);
            goRedo.SetActive(false);
            goLife.SetActive(true);
        }
        else
        {
            goLife.SetActive(false);
            goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            goRedo.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
        }

        // Example: a 15 grid gives 15 * 30 = 450 units. iBgSizeOri keeps this so zooming out can
        // restore it, and iBgSizeZ is 10 * 45 = 450.
        iBgSize = iCellSize * iCol;

        iBgSizeOri = iBgSize;
        iBgSizeZ = iCellSizeZ * 10;

        // Clue label cells are 2 units narrower than a board cell, leaving a gap between
        // neighbours, and 140 units deep for stacked numbers.
        GridLayoutGroup topGrid = topNum.GetComponent<GridLayoutGroup>();
        topGrid.cellSize = new Vector2(iCellSize-2, 140);
        GridLayoutGroup leftGrid = leftNum.GetComponent<GridLayoutGroup>();
        leftGrid.cellSize = new Vector2(140, iCellSize-2);

        upText = new List<Text>();
        leftText = new List<Text>();

        upBg = new List<Image>();
        leftBg = new List<Image>();

        goDragPen.SetActive(false);

        listUpNum = new List<GameObject>();
        listLeftNum = new List<GameObject>();

        // One column label and one row label are created per index i, so upText[i], upBg[i] and
        // listUpNum[i] refer to column i and the left lists to row i. Every background starts in
        // the unsolved colour.
        for (int i = 0; i < iCol; i++)
        {
            //상단 숫자 텍스트 List
            GameObject goTemp = Instantiate(pf_top, topNum.transform);
            listUpNum.Add(goTemp);
            Text textTemp = goTemp.transform.Find("NumText").gameObject.GetComponent<Text>();
            upText.Add(textTemp);
            upBg.Add(goTemp.GetComponent<Image>());
            upBg[i].color = numBgColorOn;

            //좌측 숫자 텍스트 List
            goTemp = Instantiate(pf_left, leftNum.transform);
            listLeftNum.Add(goTemp);
            Text textTemp2 = goTemp.transform.Find("NumText").gameObject.GetComponent<Text>();
            leftText.Add(textTemp2);
            leftBg.Add(goTemp.GetComponent<Image>());
            leftBg[i].color = numBgColorOn;

            // Clue text is 20 points on a 10 grid and 15 on larger grids, whose cells are
            // narrower.
            if (iCol == 10)
            {
                textTemp.fontSize = 20;
                textTemp2.fontSize = 20;
            }
            else
            {
                textTemp.fontSize = 15;
                textTemp2.fontSize = 15;
            }

        }


        zoomTextUp = new List<Text>();
        zoomTextLeft = new List<Text>();

        goZoomNumX.SetActive(false);
        goZoomNumY.SetActive(false);

        // The zoom position labels always number 10 cells. The prefab is a Text, so Instantiate
        // returns the Text component directly.
        for (int i = 0; i < 10; i++)
        {
            Text textTemp = Instantiate(pf_zoomText, goZoomNumX.transform);
            textTemp.text = (i + 1).ToString();
            zoomTextUp.Add(textTemp);

            Text textTemp2 = Instantiate(pf_zoomText, goZoomNumY.transform);
            textTemp2.text = (i + 1).ToString();
            zoomTextLeft.Add(textTemp2);
        }

        // Life icons are created in both rule sets; goLife is only visible in error mode.
        lifeIcon = new List<Image>();
        for (int i = 0; i < iLifeNum; i++)
        {
            GameObject goTemp = Instantiate(pf_life, goLife.transform);
            lifeIcon.Add(goTemp.GetComponent<Image>());
        }

        // lineX spans the 140-unit clue strip above the board and lineY a 108-unit strip to the
        // left, each one cell thick.
        lineX.GetComponent<RectTransform>().sizeDelta = new Vector2(iCellSize, 140);
        lineY.GetComponent<RectTransform>().sizeDelta = new Vector2(108, iCellSize);

        rtX = lineX.GetComponent<RectTransform>();
        rtY = lineY.GetComponent<RectTransform>();

        //background 라인 재설정
        goLineBgZ.transform.parent.gameObject.SetActive(false);
        // CreateLine receives columns, rows and cell size. The zoomed grid is built only when zoom
        // exists, always as 10 by 10 cells of 45 units.
        goLineBg.GetComponent<LineBg>().CreateLine(iCol, iCol, iCellSize);
        if (iCol > 10) {
            goLineBgZ.GetComponent<LineBg>().CreateLine(10, 10, iCellSizeZ);
        }

        // The masks match the board and its clue strips so that anything moved outside them is
        // cropped.
        goMask.GetComponent<RectTransform>().sizeDelta = new Vector2(iBgSize, iBgSize);
        goMaskTop.GetComponent<RectTransform>().sizeDelta = new Vector2(iBgSize, 140);
        goMaskLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(140, iBgSize);

        //종이에 그릴 Dot Texture
        dotImg.GetComponent<RectTransform>().sizeDelta = new Vector2(iBgSize, iBgSize);
        // texDot has one pixel per cell and is stretched over the whole board, so a cell's fill
        // colour is a single pixel; Point filtering keeps each pixel a sharp square instead of
        // blending neighbours.
        texDot = new Texture2D(iCol, iCol);
        texDot.filterMode = FilterMode.Point;
        texDot.Apply();
        dotImg.GetComponent<Image>().sprite = Sprite.Create(texDot, new Rect(0, 0, iCol, iCol), new Vector2(0, 0));

        xImg.GetComponent<RectTransform>().sizeDelta = new Vector2(iBgSize, iBgSize);
        // texXImg holds the X icons at full detail: each cell is an iCellSizeOri-square block of
        // pixels, so the texture is iBgSize pixels square.
        texXImg = new Texture2D(iBgSize, iBgSize);
        texXImg.filterMode = FilterMode.Bilinear;
        xImg.GetComponent<Image>().sprite = Sprite.Create(texXImg, new Rect(0, 0, iBgSize, iBgSize), new Vector2(0, 0));

        //키패드 보정
        goPadImgDot.SetActive(false);
        goPadImgX.SetActive(false);
        //줌때문에
        if (iCol > 10) {
            // The keypad miniatures get new sprites over the same two textures, so every drawDotX
            // update shows on them too without extra drawing.
            goPadImgDot.GetComponent<Image>().sprite = Sprite.Create(texDot, new Rect(0, 0, iCol, iCol), new Vector2(0, 0));
            goPadImgX.GetComponent<Image>().sprite = Sprite.Create(texXImg, new Rect(0, 0, iBgSize, iBgSize), new Vector2(0, 0));
        }
        
        // The selection starts as one cell; rtS is cached here for all later placement.
        goSel.GetComponent<RectTransform>().sizeDelta = new Vector2(iCellSize, iCellSize);
        rtS = goSel.GetComponent<RectTransform>();
        goSel.SetActive(false);
        
        //저장 데이터 체그 방식
        sSave = PlayerPrefs.GetInt("iCheckError") + "_" + GameManager.Instance.iMode;
        // The save key is iCheckError and iMode, then the set in normal mode (iMode 1) or the
        // chapter otherwise, then stage and section, joined by '_'. For example error mode, normal
        // mode, set 3, stage 7, section 0 gives "1_1_3_7_0", and StartGame compares these fields
        // when loading.
        if (GameManager.Instance.iMode == 1)//노멀 일 때
        {
            sSave += "_" + GameManager.Instance.iSet;
        }
        else//스토리 일 때
        {
            sSave += "_" + GameManager.Instance.iChap;
        }
        sSave += "_" + GameManager.Instance.iStage + "_" + GameManager.Instance.iSection;

        // A 10 grid has no zoom or pen, so their buttons and the pen marker stay hidden.
        if (iCol == 10)
        {
            goPen.SetActive(false);
            goZoom.SetActive(false);
            goDragPen.SetActive(false);            
        }

        // StartGame needs everything created above: textures, colour blocks, clue labels and life
        // icons.
        StartGame();

        //도움말
        if (PlayerPrefs.GetInt("iHelpPop") == 0)
        {
            // The help popup is shown on the first game only; the flag is saved as soon as it
            // opens.
            goHelpPop.SetActive(true);
            goHelpPop.GetComponent<CanvasHowTo>().iniSet();
            PlayerPrefs.SetInt("iHelpPop", 1);
        }

    }

    /// <summary>
    /// vecPos is the last pointer position in board-local units, shared by the three pointer
    /// handlers.
    /// </summary>
    Vector3 vecPos;

    /// <summary>
    /// Starts a pointer gesture. The pointer is mapped into the local space of the grid lines on
    /// show, whose origin is the board's top-left corner, so x runs from 0 to iBgSize and y from 0
    /// to -iBgSize. A press outside that square is ignored and leaves bDown false, which makes the
    /// matching drag and release do nothing.
    /// </summary>
    public void CheckMouseDown()
    {
        //게임 오버
        if (bPausePop) 
            return;
        //게임 오버
        if (bEnd) 
            return;

        // bDown stops a second press from restarting a gesture that is still open.
        if (bDown)
            return;

        // Zoomed input is measured against goLineBgZ, so the indices computed below lie inside the
        // 10 by 10 window.
        if (!bZoomIn)
            vecPos = goLineBg.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        else
            vecPos = goLineBgZ.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));

        if (vecPos.x <= 0) return;
        if (vecPos.x >= iBgSize) return;
        if (vecPos.y >= 0) return;
        if (vecPos.y <= -iBgSize) return;

        bDown = true;

        // Example: with 30-unit cells a press at (95, -40) gives iX = 3 and iY = 1, which become
        // column 4 and row 2 in the 1-based cursor fields.
        int iY = -(int)(vecPos.y / iCellSize);
        int iX = (int)(vecPos.x / iCellSize);

        // In pen mode a press only relocates the cursor, guide lines, selection square and DragPen
        // marker; CheckMouseDrag and CheckMouseUp return early in pen mode, so these handlers
        // change no cells there.
        if (bPenMode)
        {
            iXOld = iX;
            iYOld = iY;

            iMoveX = iX + 1;
            iMoveY = iY + 1;
            sMoveDir = string.Empty;
            iStartX = iMoveX;
            iStartY = iMoveY;

            iS_x = (int)vecPos.x;
            iS_y = (int)vecPos.y;

            rtX.localPosition = new Vector3(iX * iCellSize, 0, 0);
            rtY.localPosition = new Vector3(0, -iY * iCellSize, 0);

            rtS.localPosition = new Vector3(iX * iCellSize, -iY * iCellSize, 0);

            goDragPen.GetComponent<DragPen>().SetPos(iMoveX, iMoveY);

            GameManager.Instance.EffectSoundPlay("BlockTouch");

            return;
        }
        

        // Same start bookkeeping as the pen branch: the 1-based cursor, the drag start and the raw
        // press point.
        iXOld = iX;
        iYOld = iY;

        iMoveX = iX + 1;
        iMoveY = iY + 1;
        sMoveDir = string.Empty;
        iStartX = iMoveX;
        iStartY = iMoveY;

        iS_x = (int)vecPos.x;
        iS_y = (int)vecPos.y;

        // In keypad mode a tap only moves the cursor and guide lines; cells are changed through
        // the V and X keypad buttons.
        if (!bTouch)
        {
            rtX.localPosition = new Vector3(iX * iCellSize, 0, 0);
            rtY.localPosition = new Vector3(0, -iY * iCellSize, 0);

            rtS.localPosition = new Vector3(iX * iCellSize, -iY * iCellSize, 0);

            GameManager.Instance.EffectSoundPlay("BlockTouch");

            return;
        }

        // Touch mode opens a one-cell selection with the count label "1" placed 30 units left of
        // and above the pointer.
        goSelNum.SetActive(true);
        goSelNum.transform.localPosition = new Vector3(vecPos.x - 30, vecPos.y + 30, 0);
        textSelNum.text = "1";

        lineX.SetActive(true);
        lineY.SetActive(true);
        goSel.SetActive(true);
        rtX.localPosition = new Vector3(iX * iCellSize, 0, 0);
        rtY.localPosition = new Vector3(0, -iY * iCellSize, 0);
        rtS.sizeDelta = new Vector2(iCellSize, iCellSize);
        rtS.localPosition = new Vector3(iX * iCellSize, -iY * iCellSize, 0);
    }


    /// <summary>
    /// Extends a touch-mode drag along one axis. The pointer may wander past the board edge; the
    /// cell indices are clamped to the visible grid, so dragging off one side selects up to the
    /// last cell.
    /// </summary>
    public void CheckMouseDrag()
    {
        //게임 오버
        if (bPausePop) 
            return;
        //게임 오버
        if (bEnd) 
            return;

        // Only a gesture opened inside the board by CheckMouseDown continues here.
        if (!bDown)
            return;

        if (!bTouch)
            return;

        if (bPenMode)
            return;

        if (bZoomIn)
            vecPos = goLineBgZ.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        else
            vecPos = goLineBg.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));

        // The drag may go up to 50 pixels outside the board before it is cancelled.
        if (vecPos.x <= -50 || vecPos.x >= iBgSize + 50 || vecPos.y >= 50 || vecPos.y <= -iBgSize - 50)
        {
            // Cancelling clears bDown, so the following CheckMouseUp commits nothing.
            SetDefaultDrag();
            return;
        }

        int iY = -(int)(vecPos.y / iCellSize);
        int iX = (int)(vecPos.x / iCellSize);

        // Clamp to the visible grid: 10 cells when zoomed, iCol otherwise.
        if (bZoomIn)
        {
            if (iY >= 10) iY = 9;
            if (iX >= 10) iX = 9;
        }
        else
        {
            if (iY >= iCol) iY = iCol - 1;
            if (iX >= iCol) iX = iCol - 1;
        }

        if (iY < 0) iY = 0;
        if (iX < 0) iX = 0;

        // The axis is chosen once per gesture, after the pointer has moved half a cell from the
        // press point. Example with 30-unit cells: moves of 10 across and 5 down keep waiting; 20
        // across and 5 down chooses "X".
        if (sMoveDir == string.Empty)
        {
            if (Mathf.Abs(iS_x - vecPos.x) < iCellSize * 0.5 && Mathf.Abs(iS_y - vecPos.y) < iCellSize * 0.5)
                return;

            // Ties and mostly vertical moves choose "Y".
            sMoveDir = "Y";
            if (Mathf.Abs(iS_x - vecPos.x) > Mathf.Abs(iS_y - vecPos.y))
            {
                sMoveDir = "X";
            }
        }

        goSelNum.transform.localPosition = new Vector3(vecPos.x - 30, vecPos.y + 30, 0);

        // iXOld and iYOld only keep the last cell visited.
        if (iX != iXOld || iY != iYOld)
        {
            iXOld = iX;
            iYOld = iY;
        }

        // Horizontal drag: only iMoveX changes, so the selection stays in the start row iStartY
        // and ChangeDataUp later reads its width.
        if (sMoveDir == "X")
        {
            iMoveX = iX + 1;
            if (iMoveX > iCol) iMoveX = iCol;
            if (iMoveX < 1) iMoveX = 1;

            rtX.localPosition = new Vector3(iX * iCellSize, 0, 0);

            // Dragging right keeps rtS anchored at the start cell and widens it. Dragging left
            // moves the rectangle's left edge to the current cell instead; for example, start 6
            // and current 3 puts the left edge at column 3 with a width of 6 - 3 + 1 = 4 cells.
            if (iStartX < iMoveX)
            {
                rtS.sizeDelta = new Vector2(((iMoveX - iStartX + 1) * iCellSize), iCellSize);
            }
            else
            {
                rtS.localPosition = new Vector3((iMoveX - 1) * iCellSize, -(iStartY - 1) * iCellSize, 0);
                rtS.sizeDelta = new Vector2(((iStartX - iMoveX + 1) * iCellSize), iCellSize);
            }

            // The label counts the cells covered, including the start cell.
            textSelNum.text = (Mathf.Abs(iMoveX - iStartX) + 1).ToString();

        }
        else
        {
            // Vertical drag mirrors the horizontal case: only iMoveY changes and the selection
            // stays in column iStartX.
            iMoveY = iY + 1;
            if (iMoveY > iCol) iMoveY = iCol;
            if (iMoveY < 1) iMoveY = 1;

            rtY.localPosition = new Vector3(0, -iY * iCellSize, 0);

            // Downward drags grow from the start cell; upward drags move the top edge to the
            // current row.
            if (iStartY < iMoveY)
            {
                rtS.sizeDelta = new Vector2(iCellSize, ((iMoveY - iStartY + 1) * iCellSize));
            }
            else
            {
                rtS.localPosition = new Vector3((iStartX - 1) * iCellSize, -(iMoveY - 1) * iCellSize, 0);
                rtS.sizeDelta = new Vector2(iCellSize, ((iStartY - iMoveY + 1) * iCellSize));
            }

            textSelNum.text = (Mathf.Abs(iMoveY - iStartY) + 1).ToString();
        }
    }


    /// <summary>
    /// Ends a gesture. bDown is cleared in every mode, but only touch mode without pen commits the
    /// selection.
    /// </summary>
    public void CheckMouseUp()
    {
        //게임 오버
        if (bPausePop) 
            return;
        //게임 오버
        if (bEnd) 
            return;

        if (!bDown)
            return;

        bDown = false;

        if (!bTouch)
            return;
        if (bPenMode)
            return;

        goSelNum.SetActive(false);
        goSel.SetActive(false);                               
        lineX.SetActive(false);
        lineY.SetActive(false);

        // ChangeDataUp reads the cell count from rtS's current size, so the rectangle is shrunk
        // back to one cell only after it has run.
        ChangeDataUp();

        GameManager.Instance.EffectSoundPlay("BlockTouch");
        rtS.sizeDelta = new Vector2(iCellSize, iCellSize);
    }

    /// <summary>
    /// Runs each frame: Escape toggles the pause popup, and in keypad mode every active touch is
    /// raycast against 2D colliders to drive the on-screen keypad, whose buttons are recognised by
    /// the part of the collider name after the first '_'.
    /// </summary>
    void Update()
    {        
        // Escape is handled before the bEnd and pause checks, so it still works after the game has
        // ended.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (goHelpPop.activeInHierarchy)
            {
                goHelpPop.GetComponent<CanvasHowTo>().ClickedBtnClose();
            }

            // Escape closes an open pause popup; otherwise it opens one through BackBtnClicked.
            if (goPausePop.activeInHierarchy)
            {
                goPausePop.SetActive(false);
                bPausePop = false;

            }
            else
            {
                BackBtnClicked();
            }
        }
        if (bEnd)
            return;

        if (bPausePop)
            return;

        // Keypad touches are ignored in touch mode, so TouchStart and TouchUp below run only with
        // bTouch false.
        if (bTouch)
            return;

        //키패드일 때
        if (Input.touchCount > 0)
        {
            // pressPadBtn2 and pressVXBtn2 are rebuilt every frame and tell whether any current
            // touch is over an arrow or over a V/X button.
            int _touchCount = Input.touchCount;
            pressPadBtn2 = false;
            pressVXBtn2 = false;
            for (int i = 0; i < _touchCount; i++)
            {
                // Each touch becomes a world point tested with a zero-length raycast, which
                // returns the collider under that point if there is one.
                touch = Input.GetTouch(i);
                pos = Camera.main.ScreenToWorldPoint(touch.position);

                hit = Physics2D.Raycast(pos, Vector2.zero, 0);
                if (hit.collider != null)
                {
                    // A collider named, say, "Btn_U" splits into "Btn" and "U"; names without '_'
                    // are skipped.
                    string[] str = hit.collider.name.Split('_');
                    if (str.Length > 1)
                    {
                        // Only V, X and the arrows R, L, U and D are handled.
                        if (str[1] == "V" || str[1] == "X" || str[1] == "R" || str[1] == "L" || str[1] == "U" || str[1] == "D")
                        {
                            if (str[1] == "V" || str[1] == "X")
                            {
                                pressVXBtn2 = true;
                            }
                            if (str[1] == "R" || str[1] == "L" || str[1] == "U" || str[1] == "D")
                            {
                                pressPadBtn2 = true;
                            }
                            // Only the Began and Ended phases call into the keypad logic; a held
                            // arrow repeats through AutoMoveCheck, not through Moved or Stationary
                            // phases.
                            switch (touch.phase)
                            {
                                case TouchPhase.Began:
                                    {
                                        if (str[1] == "V" || str[1] == "X")
                                        {
                                            pressVXBtn = true;
                                        }
                                        else if (str[1] == "R" || str[1] == "L" || str[1] == "U" || str[1] == "D")
                                        {
                                            pressPadBtn = true;
                                        }

                                        TouchStart(str);
                                    }
                                    break;
                                case TouchPhase.Ended:
                                    {
                                        if (str[1] == "V" || str[1] == "X")
                                        {
                                            pressVXBtn = false;
                                        }
                                        else if (str[1] == "R" || str[1] == "L" || str[1] == "U" || str[1] == "D")
                                        {
                                            pressPadBtn = false;
                                        }

                                        TouchUp(str);
                                    }
                                    break;

                            }
                        }

                    }

                }

            }
        }

        // A button that was pressed but has no touch over its kind of button this frame has lost
        // its finger: V/X holding is dropped and the arrow repeat stopped.
        if (!bTouch)
        {
            if (!pressVXBtn2 && pressVXBtn)
            {
                bXMode = false;
                bFMode = false;
            }

            // CancelInvoke stops every pending Invoke on this component, which here is the
            // AutoMoveCheck repeat.
            if (!pressPadBtn2 && pressPadBtn)
            {
                CancelInvoke();
            }
        }
    }

    /// <summary>
    /// Handles a keypad button press. V and X choose a mode; in keypad mode they also act at once
    /// on the cursor cell and stay in force while held, so arrow moves during the hold keep
    /// changing cells. Arrows step the cursor with wrap-around and start a repeat.
    /// </summary>
    void TouchStart(string[] sName)
    {
        if (bEnd)
        {
            return;
        }

        if (sName[1] == "V")
        {
            if (bTouch)
            {
                if (bFMode)
                {
                    return;
                }

                GameManager.Instance.EffectSoundPlay("Btn");

                bFMode = true;
                bXMode = false;
                goBtnV.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                goBtnX.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            }
            else
            {
                // Keypad V changes the cursor cell now; bFMode stays set until TouchUp or Update
                // sees the button released.
                GameManager.Instance.EffectSoundPlay("Btn");

                bFMode = true;
                bXMode = false;
                ChangeDataUp();
            }
        }
        else if (sName[1] == "X")
        {
            if (bTouch)
            {
                if (bXMode)
                {
                    return;
                }

                GameManager.Instance.EffectSoundPlay("Btn");

                bFMode = false;
                bXMode = true;

                goBtnV.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
                goBtnX.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }
            else
            {
                GameManager.Instance.EffectSoundPlay("Btn");

                bFMode = false;
                bXMode = true;
                ChangeDataUp();
            }
        }
        else if (sName[1] == "U" || sName[1] == "D")
        {
            // While zoomed the arrows page the zoom window instead; TouchUp does that on release.
            if (bZoomIn)
            {
                return;
            }

            GameManager.Instance.EffectSoundPlay("Btn");

            // Only the pressed axis repeats.
            iMoveXDir = 0;
            iMoveYDir = 0;
            // Rows wrap: on a 15 grid, D from row 15 goes to row 1 and U from row 1 goes to row
            // 15.
            if (sName[1] == "D")
            {
                if (iCol == iMoveY)
                {
                    iMoveY = 1;
                }
                else
                {
                    iMoveY++;
                }
                iMoveYDir = 1;
            }
            else
            {
                if (iMoveY == 1)
                {
                    iMoveY = iCol;
                }
                else
                {
                    iMoveY--;
                }
                iMoveYDir = -1;
            }

            // -1 marks that there is no drag start; the keypad selection rtS stays one cell, so
            // ChangeDataUp takes its single-cell path and does not read these.
            iStartX = -1;
            iStartY = -1;
            rtS.localPosition = new Vector3((iMoveX - 1) * iCellSize, -(iMoveY - 1) * iCellSize, 0);
            rtY.localPosition = new Vector3(0, -(iMoveY - 1) * iCellSize, 0);

            if (bTouch)
            {
                goBtnV.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                goBtnX.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                goSel.SetActive(true);
                lineX.SetActive(true);
                lineY.SetActive(true);
                bXMode = false;
                bFMode = false;
            }
            else if (bFMode || bXMode)
            {
                // While V or X is held, the cell just reached is changed at once.
                ChangeDataUp();
            }

            // Repeats the step after 0.2 s and then every 0.15 s until TouchUp or Update calls
            // CancelInvoke.
            InvokeRepeating("AutoMoveCheck", 0.2f, 0.15f);
        }
        else if (sName[1] == "R" || sName[1] == "L")
        {
            if (bZoomIn)
            {
                return;
            }

            GameManager.Instance.EffectSoundPlay("Btn");

            iMoveXDir = 0;
            iMoveYDir = 0;
            // Columns wrap the same way: R from column iCol goes to column 1, L from column 1 to
            // column iCol.
            if (sName[1] == "R")
            {
                if (iCol == iMoveX)
                {
                    iMoveX = 1;
                }
                else
                {
                    iMoveX++;
                }
                iMoveXDir = 1;
            }
            else
            {
                if (iMoveX == 1)
                {
                    iMoveX = iCol;
                }
                else
                {
                    iMoveX--;
                }
                iMoveXDir = -1;
            }

            iStartX = -1;
            iStartY = -1;
            rtS.localPosition = new Vector3((iMoveX - 1) * iCellSize, -(iMoveY - 1) * iCellSize, 0);
            rtX.localPosition = new Vector3((iMoveX - 1) * iCellSize, 0, 0);

            if (bTouch)
            {
                goBtnV.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                goBtnX.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                goSel.SetActive(true);
                lineX.SetActive(true);
                lineY.SetActive(true);
                bXMode = false;
                bFMode = false;
            }
            else if (bFMode || bXMode)
            {
                ChangeDataUp();
            }

            InvokeRepeating("AutoMoveCheck", 0.2f, 0.15f);
        }
    }

    /// <summary>
    /// Last cell visited by a press or drag, as 0-based indices.
    /// </summary>
    int iXOld;
    int iYOld;

    /// <summary>
    /// Per-frame scratch values for Update's touch loop, kept as fields.
    /// </summary>
    Touch touch;
    Vector2 pos;
    RaycastHit2D hit;

    //키패드 버튼 눌림 상태
    bool pressPadBtn;
    /// <summary>
    /// pressPadBtn and pressVXBtn are set on a touch's Began phase and cleared on its Ended phase;
    /// Update compares them with the per-frame ...2 flags to detect a finger that left its button.
    /// </summary>
    bool pressVXBtn;
    bool pressPadBtn2;
    bool pressVXBtn2;

    /// <summary>
    /// Handles a keypad button release. Releasing V or X ends the hold in keypad mode. While
    /// zoomed, arrow releases move the zoom page one step, never past 0 or iZoomMax; otherwise an
    /// arrow release stops the repeat started in TouchStart.
    /// </summary>
    void TouchUp(string[] sName)
    {
        if (bEnd)
        {
            return;
        }

        if (sName[1] == "V")
        {
            if (!bTouch)
            {
                bXMode = false;
                bFMode = false;
            }
        }
        else if (sName[1] == "X")
        {
            if (!bTouch)
            {
                bXMode = false;
                bFMode = false;
            }
        }
        else if (bZoomIn)
        {
            // The button sound plays even when the page is already at its limit and nothing moves.
            GameManager.Instance.EffectSoundPlay("Btn");

            if (sName[1] == "R")
            {
                if (iZoomX == iZoomMax)
                {
                    return;
                }
                iZoomX++;
            }
            else if (sName[1] == "L")
            {
                if (iZoomX == 0)
                {
                    return;
                }
                iZoomX--;
            }
            else if (sName[1] == "U")
            {
                if (iZoomY == 0)
                {
                    return;
                }
                iZoomY--;
            }
            else if (sName[1] == "D")
            {
                if (iZoomY == iZoomMax)
                {
                    return;
                }
                iZoomY++;
            }

            // Moves the keypad's window outline by iLineGap per page. Example on a 20 grid at page
            // (1, 2): (-30 + 30, 30 - 60) gives (0, -30).
            if (iCol == 15)
            {
                goLine_20.transform.localPosition = new Vector3(-20 + (iZoomX * iLineGap), 20 - (iZoomY * iLineGap), 0);
            }
            else if (iCol == 20)
            {
                goLine_20.transform.localPosition = new Vector3(-30 + (iZoomX * iLineGap), 30 - (iZoomY * iLineGap), 0);
            }
            // Shifts the board images and clue strips and renumbers the zoom labels for the new
            // page.
            SetZoomPageMove();
        }
        else
        {
            // An arrow release outside zoom ends the auto-repeat.
            CancelInvoke();
        }
    }

    /// <summary>
    /// Called repeatedly by InvokeRepeating while an arrow is held. It applies one wrapped step
    /// along each axis whose direction is non-zero, moves the guide lines and selection, and, while
    /// V or X is held, changes the new cell.
    /// </summary>
    void AutoMoveCheck()
    {
        if (iMoveXDir == 1)
        {
            if (iCol == iMoveX)
            {
                iMoveX = 1;
            }
            else
            {
                iMoveX++;
            }
            rtX.localPosition = new Vector3((iMoveX - 1) * iCellSize, 0, 0);
        }
        else if (iMoveXDir == -1)
        {
            if (iMoveX == 1)
            {
                iMoveX = iCol;
            }
            else
            {
                iMoveX--;
            }
            rtX.localPosition = new Vector3((iMoveX - 1) * iCellSize, 0, 0);
        }
        if (iMoveYDir == 1)
        {
            if (iCol == iMoveY)
            {
                iMoveY = 1;
            }
            else
            {
                iMoveY++;
            }
            rtY.localPosition = new Vector3(0, -(iMoveY - 1) * iCellSize, 0);
        }
        else if (iMoveYDir == -1)
        {
            if (iMoveY == 1)
            {
                iMoveY = iCol;
            }
            else
            {
                iMoveY--;
            }
            rtY.localPosition = new Vector3(0, -(iMoveY - 1) * iCellSize, 0);
        }
        // The selection square follows the cursor on both axes after the step.
        rtS.localPosition = new Vector3((iMoveX - 1) * iCellSize, -(iMoveY - 1) * iCellSize, 0);

        if (bFMode || bXMode)
        {
            ChangeDataUp();
        }
    }

    /// <summary>
    /// Closes an open touch drag without committing: hides the selection, its count and the guide
    /// lines, resets rtS to one cell and clears bDown.
    /// </summary>
    void SetDefaultDrag()
    {
        goSelNum.SetActive(false);
        goSel.SetActive(false);
        rtS.sizeDelta = new Vector2(iCellSize, iCellSize);
        lineX.SetActive(false);
        lineY.SetActive(false);
        bDown = false;
    }

    /// <summary>
    /// Resets play state and rebuilds everything derived from aData; Awake calls it once and
    /// ClickedBtnRestart again. It clears both board textures, creates one state record per cell,
    /// counts answer cells per line, restores a matching save, sets the life icons and hint count,
    /// builds the clues through JesiNum and restores the touch, zoom and pen choices from
    /// PlayerPrefs.
    /// </summary>
    void StartGame()
    {
        bPausePop = false;

        //힌트 사용 수 초기화
        iUseHint = 0;

        //퍼즐 플레이 여부 초기화
        bNowBack = true;

        //되돌리기 관련 index logic
        iBackNum = -1;

        //오답 횟수 초기화
        iWNum = 0;

        //정답 개수 초기화
        iRNum = 0;

        //찾은 정답 개수 초기화
        iRcount = 0;

        //뒤로가기 초기화
        aBack = new List<DataBack>();
        // aBack and aDNow are parallel lists: entry n of aBack holds the touched cells and counts
        // as they were before step n, and entry n of aDNow as they were after it. bNowBack starts
        // true, so the first recorded edit clears both lists.
        aDNow = new List<DataBack>();

        //퍼즐 플레이 초기화
        aD = new List<List<Dictionary<string, int>>>();

        //선 표시 고유 Check
        aNo = new List<List<int>>();

        //0이 없는 데이터
        aData2 = new List<List<int>>();

        //가로 세로 빈공간 Check
        aLe = new List<int>();
        // aLe and aUe start at 0 for every line and are filled in below.
        aUe = new List<int>();

        //줄 완성 체크 Y, X 카운트
        aYRnum = new List<Dictionary<string, int>>();
        aXRnum = new List<Dictionary<string, int>>();

        int i, k;
        Dictionary<string, int> temp;

        // Per-line answer counters, reset for every i in the loop below.
        int iXRnum = 0;
        int iYRnum = 0;

        // bData stays true only if every compared field of the saved key matches this puzzle.
        bool bData = true;

        bEnd = false;

        iMoveX = 1;
        iMoveY = 1;
        iZoomX = 0;
        iZoomY = 0;

        // A restart can happen while zoomed, so cell and board sizes are restored before they are
        // used below.
        iCellSize = iCellSizeOri;
        iBgSize = iBgSizeOri;

        //board 초기화
        for (i = 0; i < iCol; i++)
        {
            for (k = 0; k < iCol; k++)
            {
                // Every cell of texDot becomes clear, removing all fill colour.
                texDot.SetPixel(k, i, Color.clear);
            }
        }
        texDot.Apply();
        for (i = 0; i < iCol; i++)
        {
            for (k = 0; k < iCol; k++)
            {
                // texXImg is blanked with colorEmpty in iCellSize blocks; iCellSize equals
                // iCellSizeOri here because of the reset above.
                texXImg.SetPixels(k * iCellSize, i * iCellSize, iCellSize, iCellSize, colorEmpty);
            }
        }
        texXImg.Apply();

        for (i = 0; i < iCol; i++)
        {
            aLe.Add(0);
            aUe.Add(0);
        }


        for (i = 0; i < iCol; i++)
        {
            // arrTemp becomes row i of aD, arrTemp4 row i of aNo (all 0), and arrTemp5 row i of
            // aData2, a copy of the answer values.
            List<Dictionary<string, int>> arrTemp = new List<Dictionary<string, int>>();

            List<int> arrTemp4 = new List<int>();//데이터 check 2
            List<int> arrTemp5 = new List<int>();//0 안 들어가 있는 데이터
            iXRnum = 0;
            iYRnum = 0;

            Dictionary<string, int> arrTemp2 = new Dictionary<string, int>();
            Dictionary<string, int> arrTemp3 = new Dictionary<string, int>();
            //line view check
            //0하나도 없는칸 확인
            //왼쪽 아래로 나누는 check
            for (k = 0; k < iCol; k++)
            {
                // Per-cell state in aD: "iFrame" is 1 for untouched, 2 for filled and 3 for a
                // wrong fill shown as a red X in error mode; "iXFrame" is 1 without and 2 with an
                // X mark; "iAns" is the answer value from aData.
                temp = new Dictionary<string, int>();
                temp.Add("iFrame", 1);
                temp.Add("iXFrame", 1);
                temp.Add("iAns", aData[i][k]);
                if (aData[i][k] != 0)
                {
                    // iRNum counts each answer cell once, through its row.
                    iRNum++;
                    iXRnum++;
                }
                // Reads aData transposed: iXRnum counts row i and iYRnum counts column i in the
                // same pass.
                if (aData[k][i] != 0)
                {
                    iYRnum++;
                }
                arrTemp.Add(temp);
                arrTemp5.Add(aData[i][k]);
                arrTemp4.Add(0);
            }
            // Rows are appended in order, so aD[i], aNo[i] and aData2[i] are row i.
            aD.Add(arrTemp);
            aNo.Add(arrTemp4);
            aData2.Add(arrTemp5);

            //0이면 
            if (iYRnum == 0)
            {
                // A line with no answer cells counts as finished from the start.
                aUe[i] = 1;
            }
            if (iXRnum == 0)
            {
                aLe[i] = 1;
            }
            // iRnum is the answer cell count for row i (aXRnum) or column i (aYRnum); iRnum2, the
            // filled count, starts at 0 and is rebuilt from the save below.
            arrTemp2.Add("iRnum", iXRnum);
            arrTemp2.Add("iRnum2", 0);

            arrTemp3.Add("iRnum", iYRnum);
            arrTemp3.Add("iRnum2", 0);

            aYRnum.Add(arrTemp3);
            aXRnum.Add(arrTemp2);
        }

        //플레이 데이터 로드
        if (PlayerPrefs.GetString("sSaveData") != string.Empty)
        {
            // The save string is split on '_' into the fields listed below; the cell data in field
            // 6 uses ',' and '|', so it stays in one piece.
            string[] sLoadData = PlayerPrefs.GetString("sSaveData").Split('_');

            // The mode must match. In normal mode set and stage are compared; in story mode
            // chapter, stage and section.
            if (GameManager.Instance.iMode.ToString() != sLoadData[1])
            {
                bData = false;
            }
            if (GameManager.Instance.iMode == 1)//노멀 일 때
            {
                if (GameManager.Instance.iSet.ToString() != sLoadData[2])
                {
                    bData = false;
                }
                if (GameManager.Instance.iStage.ToString() != sLoadData[3])
                {
                    bData = false;
                }
                //sLoadData[0] = iCheckError, sLoadData[1] = iMode, sLoadData[2] = iSet, sLoadData[3] = iStage,
                //sLoadData[4] = iSection, sLoadData[5] = iUseHint, sLoadData[6] = aD Data

            }
            else//스토리 일 때
            {
                if (GameManager.Instance.iChap.ToString() != sLoadData[2])
                {
                    bData = false;
                }
                if (GameManager.Instance.iStage.ToString() != sLoadData[3])
                {
                    bData = false;
                }
                if (GameManager.Instance.iSection.ToString() != sLoadData[4])
                {
                    bData = false;
                }
            }

            if (bData)
            {
                // Hints already used in the saved game stay used.
                iUseHint = int.Parse(sLoadData[5]);

                int len = 0;
                // Field 6 holds iCol * iCol entries "iFrame,iXFrame,iAns" in row order, each
                // followed by '|'; the trailing '|' leaves an empty last element, which the loop
                // never reaches because len stops at iCol * iCol.
                string[] sData = sLoadData[6].Split('|');

                for (i = 0; i < iCol; i++)
                {
                    for (k = 0; k < iCol; k++)
                    {
                        // For example the entry "2,1,1" is a filled answer cell without an X.
                        string[] sd2 = sData[len].Split(',');
                        aD[i][k]["iFrame"] = int.Parse(sd2[0]);
                        aD[i][k]["iXFrame"] = int.Parse(sd2[1]);
                        aD[i][k]["iAns"] = int.Parse(sd2[2]);

                        // Counts and line tallies are rebuilt from the restored cells, and each
                        // cell is repainted: 3 as a red X, 2 as filled, and an X mark as a white
                        // X.
                        if (aD[i][k]["iFrame"] == 3)
                        {
                            iWNum++;
                            drawDotX(3, i, k);
                        }
                        else if (aD[i][k]["iFrame"] == 2)
                        {
                            // In error mode a cell reaches iFrame 2 only when its answer is
                            // filled, so it counts as correct and advances its row and column
                            // tallies. In free mode aNo is set and the cell counts as right or
                            // wrong by iAns.
                            if (PlayerPrefs.GetInt("iCheckError") == 1)
                            {
                                iRcount++;
                                aXRnum[i]["iRnum2"] = aXRnum[i]["iRnum2"] + 1;
                                aYRnum[k]["iRnum2"] = aYRnum[k]["iRnum2"] + 1;

                                if (aXRnum[i]["iRnum"] == aXRnum[i]["iRnum2"])
                                {
                                    aLe[i] = 1;
                                }
                                if (aYRnum[k]["iRnum"] == aYRnum[k]["iRnum2"])
                                {
                                    aUe[k] = 1;
                                }
                            }
                            else
                            {
                                aNo[i][k] = 1;
                                if (aD[i][k]["iAns"] == 1)
                                {
                                    iRcount++;
                                }
                                else
                                {
                                    iWNum++;
                                }
                            }
                            // A restored fill is painted the same in both rule sets.
                            drawDotX(4, i, k);
                        }
                        else if (aD[i][k]["iXFrame"] == 2)
                        {
                            // X marks on untouched cells are redrawn as white X icons.
                            drawDotX(2, i, k);
                        }
                        len++;
                    }
                }
            }

        }
        //라이프 아이콘 초기화
        if(PlayerPrefs.GetInt("iCheckError") == 1)
        {
            // Example: 6 lives with 2 wrong fills leaves icons 0 to 3 opaque and fades icons 4 and
            // 5.
            for (i = 0; i < iLifeNum; i++)
            {
                if (i < iLifeNum - iWNum)
                {
                    lifeIcon[i].color = new Color(1, 1, 1, 1);
                }
                else
                {
                    lifeIcon[i].color = new Color(1, 1, 1, 0.2f);
                }
            }
        }
        

        // The hint button shows the hints left, for example 3 - 1 = 2 after one use.
        goHint.transform.Find("HintNum").GetComponent<Text>().text = (iMaxHint - iUseHint).ToString();

        // JesiNum runs after the save is restored; it marks every cell of an empty line with an X
        // and refreshes all clue labels from the restored state.
        JesiNum();

        // Zoom and pen are restored only in touch mode; keypad mode forces both off below.
        if (PlayerPrefs.GetInt("iTouchMode") == 1)
        {
            bTouch = true;

            if (PlayerPrefs.GetInt("iZoomIn") == 1)
            {
                bZoomIn = true;
            }
            else
            {
                bZoomIn = false;
            }
            if (PlayerPrefs.GetInt("iPenMode") == 1)
            {
                bPenMode = true;
            }
            else
            {
                bPenMode = false;
            }
        }
        else
        {
            bTouch = false;
        }

        if (bTouch)
        {
            bXMode = false;
            bFMode = true;
            goBtnX.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            goBtnV.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            // Touch mode puts X at x -20 and V at x 20, side by side.
            goBtnX.transform.localPosition = new Vector3(-20, 25, 0);
            goBtnV.transform.localPosition = new Vector3(20, 25, 0);
            lineX.SetActive(false);
            lineY.SetActive(false);
            goSel.SetActive(false);
            goPad.SetActive(false);
            goHand.GetComponent<Image>().sprite = spKeyPad;
            // A 10 grid has no zoom or pen, so saved choices for them are dropped.
            if (iCol != 10)
            {
                goPen.SetActive(true);
                goZoom.SetActive(true);

                // Zoom wins when both zoom and pen were saved; SetZoomModeChange also clears
                // bPenMode and places the view at page 0.
                if (bZoomIn)
                {
                    SetZoomModeChange();
                    SetZoomPageMove();
                }
                else if (bPenMode)
                {
                    // Pen mode shows the cursor lines, selection square and DragPen marker at the
                    // cursor, which StartGame has set to row 1, column 1.
                    goPen.GetComponent<Image>().sprite = spPenOn;
                    goZoom.GetComponent<Image>().sprite = spZoomOut;

                    lineX.SetActive(true);
                    lineY.SetActive(true);
                    rtX.localPosition = new Vector3((iMoveX - 1) * iCellSize, 0, 0);
                    rtY.localPosition = new Vector3(0, -(iMoveY - 1) * iCellSize, 0);

                    goSel.SetActive(true);
                    rtS.sizeDelta = new Vector2(iCellSize, iCellSize);
                    rtS.localPosition = new Vector3((iMoveX - 1) * iCellSize, -(iMoveY - 1) * iCellSize, 0);

                    goDragPen.SetActive(true);
                    goDragPen.GetComponent<DragPen>().SetPos(iMoveX, iMoveY);
                }
                else
                {
                    goPen.GetComponent<Image>().sprite = spPenOff;
                    goZoom.GetComponent<Image>().sprite = spZoomOut;
                }
            }
            else
            {
                bZoomIn = false;
                bPenMode = false;
                goPen.SetActive(false);
                goZoom.SetActive(false);
            }
        }
        else
        {
            // Keypad mode shows the cursor selection and both guide lines at iMoveX, iMoveY.
            bZoomIn = false;
            bPenMode = false;
            bXMode = false;
            bFMode = false;

            goBtnX.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            goBtnV.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            goBtnX.transform.localPosition = new Vector3(140, 25, 0);
            goBtnV.transform.localPosition = new Vector3(160, 25, 0);
            goPad.SetActive(true);
            goHand.GetComponent<Image>().sprite = spTouch;
            goPen.SetActive(false);
            goZoom.SetActive(false);
            goSel.SetActive(true);
            lineX.SetActive(true);
            lineY.SetActive(true);
            rtS.sizeDelta = new Vector2(iCellSize, iCellSize);
            rtS.localPosition = new Vector3((iMoveX - 1) * iCellSize, -(iMoveY - 1) * iCellSize, 0);
            rtX.localPosition = new Vector3((iMoveX - 1) * iCellSize, 0, 0);
            rtY.localPosition = new Vector3(0, -(iMoveY - 1) * iCellSize, 0);
        }
    }


    /******************************************************************************
     * 퍼즐 개수 생산
     *******************************************************************************/
    void JesiNum()
    {
        // Builds the clue lists aTxt_L (one per row) and aTxt_U (one per column) from aData. Each
        // line's values are joined into a string and split on '0', and each non-empty piece's
        // length is a clue. Example: row 1 1 0 1 1 1 0 0 gives "11011100", pieces "11", "111", "",
        // "", and clues [2, 3]. Lengths equal cell counts only while each answer value is a single
        // digit.
        int i, k, len;
        string sTemp = string.Empty;

        aTxt_L = new List<List<int>>();
        aTxt_U = new List<List<int>>();
        for (i = 0; i < iCol; i++)
        {

            //좌측
            sTemp = string.Empty;
            for (k = 0; k < iCol; k++)
            {
                sTemp += aData[i][k];
            }
            string[] arr = sTemp.Split('0');
            len = arr.Length;
            List<int> arrTemp = new List<int>();
            for (k = 0; k < len; k++)
            {
                if (arr[k].Length != 0)
                    arrTemp.Add(arr[k].Length);
            }

            // An empty line gets an X on every cell, and its clue list stays empty so its label
            // shows 0.
            if (arrTemp.Count == 0)
            {
                for (k = 0; k < iCol; k++)
                {
                    aD[i][k]["iXFrame"] = 2;
                    drawDotX(2, i, k);
                }
            }

            aTxt_L.Add(arrTemp);

            //위쪽
            sTemp = string.Empty;
            // The column string reads aData[k][i], walking down column i.
            for (k = 0; k < iCol; k++)
            {
                sTemp += aData[k][i];
            }
            arr = sTemp.Split('0');
            len = arr.Length;
            List<int> arrTemp2 = new List<int>();
            for (k = 0; k < len; k++)
            {
                if (arr[k].Length != 0)
                    arrTemp2.Add(arr[k].Length);
            }

            if (arrTemp2.Count == 0)
            {
                for (k = 0; k < iCol; k++)
                {
                    aD[k][i]["iXFrame"] = 2;
                    drawDotX(2, k, i);
                }
            }

            aTxt_U.Add(arrTemp2);
        }


        // ResetBlock refreshes every clue label with the new lists.
        ResetBlock();
    }

    /******************************************************************************
     * 퍼즐 숫자 표시 업데이트
     *******************************************************************************/
    public void ShowPuzzleNum(int iX, int iY)
    {
        // Error-mode clue refresh for row iX and column iY. Wrong fills never become filled in
        // this mode, so it walks the answer's own runs from aData2 and counts how many cells of
        // each run are filled; a clue is satisfied when its whole run is filled. The answer runs
        // and the clue list come from the same data, so arrTemp has one entry per clue.
        int i;
        //왼 쪽 줄
        int iAnum = aTxt_L[iX].Count;
        //채워진 점
        int iBnum;
        //연결된 숫자
        bool bAchk = false;
        iBnum = 0;
        bool bAchk2;
        List<int> arrTemp = new List<int>();
        // Example: row answer 1 1 0 1 with its first two cells filled gives run counts [2, 0]
        // against clues [2, 1], so 2 is greyed, 1 stays lit and the row is not finished.
        for (i = 0; i < iCol; i++)
        {
            if (aData2[iX][i] == 0)
            {
                if (bAchk)
                {
                    arrTemp.Add(iBnum);
                }
                bAchk = false;
                iBnum = 0;
            }
            else
            {
                if (!bAchk)
                {
                    bAchk = true;
                }
                if (aD[iX][i]["iFrame"] == 2)
                {
                    iBnum++;
                }
            }
        }

        // Closes a run that reaches the end of the line.
        if (bAchk)
        {
            arrTemp.Add(iBnum);
        }
        bAchk2 = true;

        string sTemp = string.Empty;
        for (i = 0; i < iAnum; i++)
        {
            // Satisfied clues use textColorOff; open ones use textColorOn, or textColorTwo when
            // the number has two digits. Row clues are separated by spaces.
            if (arrTemp[i] == aTxt_L[iX][i])
            {
                sTemp += ("<color=" + textColorOff + ">" + aTxt_L[iX][i] + "</color>");
                if (i < iAnum - 1)
                    sTemp += (" ");
            }
            else
            {
                bAchk2 = false;
                if (aTxt_L[iX][i] > 9)
                {
                    sTemp += ("<color=" + textColorTwo + ">" + aTxt_L[iX][i] + "</color>");
                }
                else
                {
                    sTemp += ("<color=" + textColorOn + ">" + aTxt_L[iX][i] + "</color>");
                }
                if (i < iAnum - 1)
                    sTemp += (" ");
            }
        }

        // All clues satisfied: the row is marked finished, its background dimmed, and with the
        // iAutoX preference on its remaining untouched cells get X marks.
        if (bAchk2)
        {
            aLe[iX] = 1;
            leftBg[iX].color = numBgColorOff;
            if (PlayerPrefs.GetInt("iAutoX") == 1)
            {
                SetEndLine_L(iX);
            }
        }
        else
        {
            leftBg[iX].color = numBgColorOn;
            aLe[iX] = 0;
        }

        // An empty line shows a single greyed 0.
        if (iAnum == 0)
        {
            sTemp = ("<color=" + textColorOff + ">0</color>");
        }

        leftText[iX].text = sTemp;
        //위 쪽 줄
        iAnum = aTxt_U[iY].Count;

        // The column is handled the same way, with clue numbers separated by newlines so they
        // stack vertically.
        bAchk = false;

        iBnum = 0;
        arrTemp = new List<int>();
        for (i = 0; i < iCol; i++)
        {
            if (aData2[i][iY] == 0)
            {
                if (bAchk)
                {
                    arrTemp.Add(iBnum);
                }
                bAchk = false;
                iBnum = 0;
            }
            else
            {
                if (!bAchk)
                {
                    bAchk = true;
                }
                if (aD[i][iY]["iFrame"] == 2)
                {
                    iBnum++;
                }
            }

        }

        if (bAchk)
        {
            arrTemp.Add(iBnum);
        }
        bAchk2 = true;

        sTemp = string.Empty;
        for (i = 0; i < iAnum; i++)
        {
            if (arrTemp[i] == aTxt_U[iY][i])
            {
                sTemp += ("<color=" + textColorOff + ">" + aTxt_U[iY][i] + "</color>");
                if (i < iAnum - 1)
                    sTemp += ("\n");
            }
            else
            {
                bAchk2 = false;
                if (aTxt_U[iY][i] > 9)
                {
                    sTemp += ("<color=" + textColorTwo + ">" + aTxt_U[iY][i] + "</color>");
                }
                else
                {
                    sTemp += ("<color=" + textColorOn + ">" + aTxt_U[iY][i] + "</color>");
                }
                if (i < iAnum - 1)
                    sTemp += ("\n");
            }
        }

        // Column completion follows the same rule as the row above.
        if (bAchk2)
        {
            aUe[iY] = 1;
            upBg[iY].color = numBgColorOff;
            if (PlayerPrefs.GetInt("iAutoX") == 1)
            {
                SetEndLine_U(iY);
            }
        }
        else
        {
            upBg[iY].color = numBgColorOn;
            aUe[iY] = 0;
        }

        if (iAnum == 0)
        {
            sTemp = ("<color=" + textColorOff + ">0</color>");
        }
        upText[iY].text = sTemp;
    }

    /******************************************************************************
     * 퍼즐 숫자 표시
     *******************************************************************************/
    public void ShowPuzzleNum2(int iX, int iY, int iCheckEnd = 1)
    {
        // Free-mode clue refresh for row iX and column iY. It reads the player's own fills from
        // aNo, collects each run of filled cells with its length (arrTemp) and start index
        // (arrIndex), and lets CheckNumEnd decide which clues those runs satisfy. iCheckEnd 0
        // stops a completed line from placing automatic X marks, which undo, redo and single X
        // edits use.
        int i, iIdx;
        string sTemp = string.Empty;
        List<int> arrIndex = new List<int>();
       
        /******************************************************************************
         * 왼쪽 칸 숫자 표시
         *******************************************************************************/
        //왼 쪽 줄
        int iAnum = aTxt_L[iX].Count;
        //채워진 점
        int iBnum;
        //연결된 숫자
        bool bAchk = false;
        iBnum = 0;
        List<int> arrTemp = new List<int>();
        for (i = 0; i < iCol; i++)
        {
            // aNo holds only 0 or 1, so inside a run every cell adds one to iBnum.
            if (aNo[iX][i] == 0)
            {                
                if (bAchk)
                {
                    arrTemp.Add(iBnum);
                }

                bAchk = false;
                iBnum = 0;
            }
            else
            {
                if (!bAchk)
                {
                    // The run's first index is recorded when it opens; CheckNumEnd needs it to
                    // test the room on each side.
                    arrIndex.Add(i);
                    bAchk = true;
                }
                if (aNo[iX][i] == 1)
                {
                    iBnum++;
                }
            }
        }

        if (bAchk)
        {
            arrTemp.Add(iBnum);
        }

        // arrR lists the indices of satisfied clues; the label loop greys exactly those.
        List<int> arrR = CheckNumEnd(aTxt_L[iX], arrTemp, arrIndex, iCol);
        sTemp = string.Empty;
        for (i = 0; i < iAnum; i++)
        {
            iIdx = arrR.IndexOf(i);

            if (iIdx != -1)
            {
                sTemp += ("<color=" + textColorOff + ">" + aTxt_L[iX][i] + "</color>");
                if (i < iAnum - 1)
                    sTemp += (" ");
            }
            else
            {
                if (aTxt_L[iX][i] > 9)
                {
                    sTemp += ("<color=" + textColorTwo + ">" + aTxt_L[iX][i] + "</color>");
                }
                else
                {
                    sTemp += ("<color=" + textColorOn + ">" + aTxt_L[iX][i] + "</color>");
                }
                if (i < iAnum - 1)
                    sTemp += (" ");
            }
        }


        // The line is finished when every clue is matched; an empty clue list counts as finished.
        if (arrR.Count == iAnum)
        {
            aLe[iX] = 1;
            leftBg[iX].color = numBgColorOff;
            if (PlayerPrefs.GetInt("iAutoX") == 1 && iCheckEnd == 1)
            {
                SetEndLine_L(iX);
            }
        }
        else
        {
            leftBg[iX].color = numBgColorOn;
            aLe[iX] = 0;
        }

        if (iAnum == 0)
        {
            sTemp = "<color=" + textColorOff + ">0</color>";
        }
        leftText[iX].text = sTemp;

        /******************************************************************************
        * 위쪽 칸 숫자 표시
        *******************************************************************************/
        //위 쪽 줄
        iAnum = aTxt_U[iY].Count;
        //채워진 점
        //채워진 누적 숫자
        //연결된 숫자
        bAchk = false;
        iBnum = 0;

        // The column pass repeats the row pass on aNo[i][iY], with fresh run and start lists.
        arrIndex = new List<int>();
        arrTemp = new List<int>();
        for (i = 0; i < iCol; i++)
        {
            if (aNo[i][iY] == 0)
            {
                if (bAchk)
                {
                    arrTemp.Add(iBnum);
                }

                bAchk = false;
                iBnum = 0;
            }
            else
            {
                if (!bAchk)
                {
                    arrIndex.Add(i);
                    bAchk = true;
                }
                if (aNo[i][iY] == 1)
                {
                    iBnum++;
                }
            }
        }

        if (bAchk == true)
        {
            arrTemp.Add(iBnum);
            
        }

        arrR = CheckNumEnd(aTxt_U[iY], arrTemp, arrIndex, iCol);
        sTemp = string.Empty;
        for (i = 0; i < iAnum; i++)
        {
            iIdx = arrR.IndexOf(i);

            if (iIdx != -1)
            {
                sTemp += ("<color=" + textColorOff + ">" + aTxt_U[iY][i] + "</color>");
                if (i < iAnum - 1)
                    sTemp += ("\n");
            }
            else
            {
                if (aTxt_U[iY][i] > 9)
                {
                    sTemp += ("<color=" + textColorTwo + ">" + aTxt_U[iY][i] + "</color>");
                }
                else
                {
                    sTemp += ("<color=" + textColorOn + ">" + aTxt_U[iY][i] + "</color>");
                }
                if (i < iAnum - 1)
                    sTemp += ("\n");
            }
        }

        if (arrR.Count == iAnum)
        {
            aUe[iY] = 1;
            upBg[iY].color = numBgColorOff;
            if (PlayerPrefs.GetInt("iAutoX") == 1 && iCheckEnd == 1)
            {
                SetEndLine_U(iY);
            }
        }
        else
        {
            upBg[iY].color = numBgColorOn;
            aUe[iY] = 0;
        }

        if (iAnum == 0)
        {
            sTemp = "<color=" + textColorOff + ">0</color>";
        }
        upText[iY].text = sTemp;
    }
 
    /// <summary>
    /// Works out which clue numbers a line's current marks satisfy, and returns their indices.
    /// arrClue is the clue list, arrRun the marked run lengths, arrIndex the start column of each
    /// run, and iLineLen the line length. A run satisfies the first unused clue of the same length
    /// when enough room is left on both sides for the other clues, with one gap between each.
    /// For example, with clues [2,1] on a 5-line, a run of 1 starting at 3 matches clue 1: the
    /// earlier clues need 2 + 1 = 3 ≤ 3, and the later ones need 0 ≤ 5 - 4.
    /// </summary>
    public List<int> CheckNumEnd(List<int> arrClue, List<int> arrRun, List<int> arrIndex, int iLineLen)
    {
        // aReturn collects matched clue indices in the order the runs are processed.
        List<int> aReturn = new List<int>();
        int iN;
        int i, k, t, totN, iXPlus;
        int val1, val2, frontValue;
        // arrClueLeft is a copy, so striking a used clue with -1 does not change the caller's clue
        // list.
        List<int> arrClueLeft = new List<int>(arrClue);
        int iLenA = arrRun.Count;
        int iLen = arrClue.Count;        
        // Runs are taken left to right, each matched against the first unused clue of equal length
        // that fits around it.
        for (i = 0; i < iLenA; i++)
        {
            for (k = 0; k < iLen; k++)
            {
                if (arrClue[k] == arrRun[i])
                {
                    if (arrClueLeft[k] != -1)
                    {
                        iN = k;
                        frontValue = iN;
                        // totN is the room the earlier clues need before this run: their sum plus
                        // one gap each.
                        totN = 0;
                        for (t = 0; t < frontValue; t++)
                        {
                            totN += arrClue[t];
                        }
                        if (frontValue != 0)
                        {
                            totN += frontValue;
                        }
                        // iXPlus is the room the later clues need after the run. Example: testing
                        // clue 0 of [1, 2, 1] needs 2 + 1 plus 2 gaps, so 5 cells after the run.
                        frontValue = iN + 1;
                        iXPlus = 0;
                        for (t = frontValue; t < iLen; t++)
                        {
                            iXPlus += arrClue[t];
                        }
                        if (iLen - frontValue != 0)
                        {
                            iXPlus += iLen - frontValue;
                        }
                        // val1 is the number of cells before the run and val2 the number after it.
                        val1 = arrIndex[i];
                        val2 = iLineLen - (arrIndex[i] + arrRun[i]);
                        if (val1 >= totN && val2 >= iXPlus)
                        {
                            // Striking the clue makes a second run of the same length try the next
                            // one. Example: clues [1, 1] on a 5-line with runs at 0 and 2: the
                            // first run takes clue 0; the second needs 2 cells before it, has
                            // exactly 2, and takes clue 1, giving [0, 1].
                            arrClueLeft[iN] = -1;
                            aReturn.Add(iN);
                            // The break keeps one run from satisfying two clues.
                            break;
                        }
                    }
                }

            }
        }

        return aReturn;
    }

    /******************************************************************************
     * x줄 만들기2
     *******************************************************************************/
    public void SetEndLine_L(int iN)
    {
        // Places an X on every untouched cell of row iN once the row is finished. In free mode
        // each X is recorded in the latest history step, its before-state in aBack and after-state
        // in aDNow, so undoing the edit that finished the row also removes these marks; with an
        // empty history nothing is recorded.
        if (PlayerPrefs.GetInt("iAutoX") == 0)
            return;

        for (int i = 0; i < iCol; i++)
        {
            //-1은 정답 미체크 1은 오답 미체크
            if (aD[iN][i]["iFrame"] == 1 && aD[iN][i]["iXFrame"] == 1)
            {
                int iIdx;
                string sTemp = (iN + "_" + i);
                // aXCheck holds "row_column" keys of cells already marked in the current refresh,
                // so a cell reached through both its row and its column is marked and recorded
                // once.
                iIdx = aXCheck.IndexOf(sTemp);
                if (iIdx == -1)
                {
                    aXCheck.Add(sTemp);
                    // Snapshot before the X is placed, added to the newest undo entry.
                    if (PlayerPrefs.GetInt("iCheckError") != 1)
                    {
                        if (aBack.Count != 0)
                        {
                            Dictionary<string, int> _Temp = new Dictionary<string, int>();
                            _Temp.Add ("iX", iN);
                            _Temp.Add ("iY", i);
                            _Temp.Add ("iFrame", aD[iN][i]["iFrame"]);
                            _Temp.Add ("iXFrame", aD[iN][i]["iXFrame"]);
                            _Temp.Add ("iNo", aNo[iN][i]);
                            aBack[aBack.Count-1].aInfo.Add(_Temp);
                        }
                    }
                    aD[iN][i]["iXFrame"] = 2;
                    drawDotX(2, iN, i);
                    // Snapshot after the X is placed, added to the matching redo entry.
                    if (PlayerPrefs.GetInt("iCheckError") != 1)
                    {
                        if (aBack.Count != 0)
                        {
                            Dictionary<string, int> _Temp = new Dictionary<string, int>();
                            _Temp.Add ("iX", iN);
                            _Temp.Add ("iY", i);
                            _Temp.Add ("iFrame", aD[iN][i]["iFrame"]);
                            _Temp.Add ("iXFrame", aD[iN][i]["iXFrame"]);
                            _Temp.Add ("iNo", aNo[iN][i]);
                            aDNow[aDNow.Count-1].aInfo.Add(_Temp);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same as SetEndLine_L for column iN, walking down the rows.
    /// </summary>
    public void SetEndLine_U(int iN)
    {
        if (PlayerPrefs.GetInt("iAutoX") == 0)
            return;

        for (int i = 0; i < iCol; i++)
        {
            if (aD[i][iN]["iFrame"] == 1 && aD[i][iN]["iXFrame"] == 1)
            {
                int iIdx;
                string sTemp = (i + "_" + iN);
                iIdx = aXCheck.IndexOf(sTemp);
                if (iIdx == -1)
                {
                    aXCheck.Add(sTemp);
                    if (PlayerPrefs.GetInt("iCheckError") != 1)
                    {
                        if (aBack.Count != 0)
                        {
                            Dictionary<string, int> _Temp = new Dictionary<string, int>();
                            _Temp.Add ("iX", i);
                            _Temp.Add("iY", iN);
                            _Temp.Add("iFrame", aD[i][iN]["iFrame"]);
                            _Temp.Add("iXFrame", aD[i][iN]["iXFrame"]);
                            _Temp.Add("iNo", aNo[i][iN]);
                            aBack[aBack.Count-1].aInfo.Add(_Temp);
                        }
                    }
                    aD[i][iN]["iXFrame"] = 2;
                    drawDotX(2, i, iN);
                    if (PlayerPrefs.GetInt("iCheckError") != 1)
                    {
                        if (aBack.Count != 0)
                        {
                            Dictionary<string, int> _Temp = new Dictionary<string, int>();
                            _Temp.Add("iX", i);
                            _Temp.Add("iY", iN);
                            _Temp.Add("iFrame", aD[i][iN]["iFrame"]);
                            _Temp.Add("iXFrame", aD[i][iN]["iXFrame"]);
                            _Temp.Add("iNo", aNo[i][iN]);
                            aDNow[aDNow.Count-1].aInfo.Add(_Temp);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// One history step: aInfo lists the cells it touched, each a dictionary with "iX" (row), "iY"
    /// (column), "iFrame", "iXFrame" and "iNo", and iRcount and iWNum are the right and wrong
    /// counts that go with those cell states. BackExeReset writes all of them back.
    /// </summary>
    public class DataBack
    {
        public List<Dictionary<string, int>> aInfo;
        public int iRcount;
        public int iWNum;

        /// <summary>
        /// The list is stored by reference, so the SetEndLine methods can append automatic X marks
        /// to a step after it was added.
        /// </summary>
        public DataBack(List<Dictionary<string, int>> _aInfo, int iR, int iW  )
        {
            aInfo = _aInfo;
            iRcount = iR;
            iWNum = iW;
        }


    }

    /// <summary>
    /// Checks for a win or, in error mode, a loss after the counts change, and removes the save
    /// when the game ends.
    /// </summary>
    public void CheckGameEnd()
    {
        if (PlayerPrefs.GetInt("iCheckError") == 1)
        {
            // Clamping keeps the icon index below in range.
            if (iWNum > iLifeNum)
            {
                iWNum = iLifeNum;
            }
            if (iWNum != 0)
            {
                // Fades the icon for the newest wrong fill, counting from the end: with 5 lives
                // the first wrong fill fades icon 4 and the second icon 3.
                if (lifeIcon[lifeIcon.Count - iWNum].color.a != 0.2f)
                {
                    lifeIcon[lifeIcon.Count - iWNum].color = new Color(1, 1, 1, 0.2f);
                }
            }

            // The game is lost once wrong fills reach iLifeNum, for example on the fifth with 5
            // lives; this is tested before the win.
            if (iWNum > (iLifeNum - 1))
            {
                RemoveSaveGame();
                GameEndFail();
                return;
            }
            else if (iRcount == iRNum)
            {
                RemoveSaveGame();
                GameEnd();
                return;
            }
        }
        else
        {
            // Free mode wins only when every answer cell is filled and no blank cell is.
            if (iRcount == iRNum && iWNum == 0)
            {
                RemoveSaveGame();
                GameEnd();
            }
        }

    }

    /// <summary>
    /// Stops any arrow repeat, blocks further input with bEnd, flags failure on GameManager and
    /// moves to the GameEnd scene.
    /// </summary>
    public void GameEndFail()
    {
        CancelInvoke();

        bEnd = true;

        GameManager.Instance.EffectSoundPlay("GameFail");

        GameManager.Instance.bGameSuc = false;
        GameManager.Instance.MoveScene("GameEnd");
    }

    /// <summary>
    /// Marks success and records the clear in PlayerPrefs before moving to the GameEnd scene.
    /// </summary>
    public void GameEnd()
    {
        CancelInvoke();

        GameManager.Instance.EffectSoundPlay("GameSuccess");

        GameManager.Instance.bGameSuc = true;

        bEnd = true;

        lineX.SetActive(false);
        lineY.SetActive(false);

        

        /////////////////////////
        //게임 결과 Data Param //
        /////////////////////////

        int i;
        List<string> arrTemp;
        string temp;
        //normal일 때
        if (GameManager.Instance.iMode == 1)
        {
            // Normal mode: the set's cleared stage list gets this stage if it is new and is saved
            // '_'-joined under "sN_" plus the set. Example: cleared "1" and "4" with stage 7 saves
            // "1_4_7".
            arrTemp = GameManager.Instance.getNormalSetClear(GameManager.Instance.iSet);
            if (!arrTemp.Contains(GameManager.Instance.iStage.ToString()))
            {
                arrTemp.Add(GameManager.Instance.iStage.ToString());
                int arrLeng = arrTemp.Count;
                temp = string.Empty;
                for (i = 0; i < arrLeng; i++)
                {
                    temp += arrTemp[i];
                    if (i < arrLeng - 1)
                    {
                        temp += "_";
                    }
                }
                PlayerPrefs.SetString("sN_" + GameManager.Instance.iSet, temp);
            }

        }
        //story일 때
        else
        {
            //해당 세션에서만 data 저장
            //해당 스테이지의 Section 저장
            if (GameManager.Instance.iChap == PlayerPrefs.GetInt("iStoryEnd") + 1 && GameManager.Instance.iStage == PlayerPrefs.GetInt("iStoryStage"))
            {
                // Story mode records progress only for the puzzle at the current frontier: chapter
                // iStoryEnd + 1 at stage iStoryStage.
                arrTemp = GameManager.Instance.getStoryClearSection();
                if (!arrTemp.Contains(GameManager.Instance.iSection.ToString()))
                {
                    arrTemp.Add(GameManager.Instance.iSection.ToString());
                    // When the cleared sections reach iSplit squared (4 for an iSplit of 2), the
                    // stage is complete: the stage counter advances and the section list restarts
                    // empty. Passing the chapter's stage count in sDataList moves on to the next
                    // chapter at stage 1.
                    if (arrTemp.Count == GameManager.Instance.iSplit * GameManager.Instance.iSplit)
                    {
                        PlayerPrefs.SetInt("iStoryStage", PlayerPrefs.GetInt("iStoryStage") + 1);
                        arrTemp = new List<string>();

                        if (PlayerPrefs.GetInt("iStoryStage") > GameManager.Instance.sDataList[GameManager.Instance.iChap].Count)
                        {
                            PlayerPrefs.SetInt("iStoryEnd", PlayerPrefs.GetInt("iStoryEnd") + 1);
                            PlayerPrefs.SetInt("iStoryStage", 1);
                        }
                    }

                    int arrLeng = arrTemp.Count;
                    temp = string.Empty;
                    for (i = 0; i < arrLeng; i++)
                    {
                        temp += arrTemp[i];
                        if (i < arrLeng - 1)
                        {
                            temp += "_";
                        }
                    }
                    PlayerPrefs.SetString("sStoryClear", temp);
                }
            }
        }

        // The games-played counter grows only while iReviewPop is 0.
        if (PlayerPrefs.GetInt("iReviewPop") == 0)
        {
            PlayerPrefs.SetInt("iGameNum", PlayerPrefs.GetInt("iGameNum") + 1);
        }
        GameManager.Instance.MoveScene("GameEnd");
    }

    /// <summary>
    /// Saves the board so StartGame can resume it: the key fields from sSave, then iUseHint, then
    /// every cell's iFrame, iXFrame and iAns. Counts, aNo and history are not stored; StartGame
    /// rebuilds counts and aNo from the cells, and the history starts empty.
    /// </summary>
    public void SavePlayingGame()
    {
        int i, k;
        string sTemp = sSave + "_" + iUseHint;

        //플레이 데이터만
        string sTemp2 = string.Empty;

        for (i = 0; i < iCol; i++)
        {
            for (k = 0; k < iCol; k++)
            {
                // Example cell text: "2,1,1|" for a filled answer cell; rows are written in order,
                // so a 10 grid yields 100 entries.
                sTemp2 += aD[i][k]["iFrame"] + "," + aD[i][k]["iXFrame"] + "," + aD[i][k]["iAns"] + "|";
            }
        }

        sTemp += "_" + sTemp2;
        PlayerPrefs.SetString("sSaveData", sTemp);
    }

    public void RemoveSaveGame()
    {
        // An empty string means no save; StartGame skips loading in that case.
        PlayerPrefs.SetString("sSaveData", string.Empty);
    }

    /// <summary>
    /// Switches between touch mode and keypad mode, restores the layout of the new mode and saves
    /// the choice; the zoom and pen preferences are reset to off either way.
    /// </summary>
    public void BtnHandClick()
    {
        if (bEnd)
        {
            return;
        }

        GameManager.Instance.EffectSoundPlay("Btn");

        if (bTouch)
        {
            // Zoom is left first so the cursor below is placed with the unzoomed cell size.
            if (bZoomIn)
            {
                bZoomIn = false;
                SetZoomModeChange();
            }
            bPenMode = false;

            bTouch = false;

            goHand.GetComponent<Image>().sprite = spTouch;
            goPad.SetActive(true);
            goPen.SetActive(false);
            goZoom.SetActive(false);
            goDragPen.SetActive(false);
            goBtnX.transform.localPosition = new Vector3(140, 25, 0);
            goBtnV.transform.localPosition = new Vector3(160, 25, 0);
            goSel.SetActive(true);
            lineX.SetActive(true);
            lineY.SetActive(true);
            rtS.sizeDelta = new Vector2(iCellSize, iCellSize);
            rtS.localPosition = new Vector3((iMoveX - 1) * iCellSize, -(iMoveY - 1) * iCellSize, 0);
            rtX.localPosition = new Vector3((iMoveX - 1) * iCellSize, 0, 0);
            rtY.localPosition = new Vector3(0, -(iMoveY - 1) * iCellSize, 0);
            goBtnV.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            goBtnX.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            bXMode = false;
            bFMode = false;
        }
        else
        {
            // Entering touch mode starts in fill mode with pen and zoom off; the pen and zoom
            // buttons appear only for grids above 10.
            bTouch = true;
            bZoomIn = false;
            bPenMode = false;
            goHand.GetComponent<Image>().sprite = spKeyPad;
            goPad.SetActive(false);
            if (iCol != 10)
            {
                goPen.GetComponent<Image>().sprite = spPenOff;
                goZoom.GetComponent<Image>().sprite = spZoomOut;
                goPen.SetActive(true);
                goZoom.SetActive(true);
            }

            goBtnX.transform.localPosition = new Vector3(-20, 25, 0);
            goBtnV.transform.localPosition = new Vector3(20, 25, 0);
            goSel.SetActive(false);
            lineX.SetActive(false);
            lineY.SetActive(false);
            rtS.sizeDelta = new Vector2(iCellSize, iCellSize);

            goBtnV.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            goBtnX.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            bFMode = true;
            bXMode = false;
        }

        if (bTouch)
        {
            PlayerPrefs.SetInt("iTouchMode", 1);
        }
        else
        {
            PlayerPrefs.SetInt("iTouchMode", 0);
        }

        // Both preferences go back to off because both modes are left off after the switch.
        PlayerPrefs.SetInt("iZoomIn", 0);
        PlayerPrefs.SetInt("iPenMode", 0);
    }

    /// <summary>
    /// Applies bZoomIn to the layout. Zooming in switches iCellSize and iBgSize to 45 and 450,
    /// stretches both board images to iCol * 45 so every cell is drawn 45 units wide, shows only a
    /// 10 by 10 window through the masks, and brings up the keypad for paging. Zooming out restores
    /// the original sizes and positions.
    /// </summary>
    public void SetZoomModeChange()
    {
        if (bZoomIn)
        {
            // All later cell placement uses these values, so code that positions UI from cell
            // indices has to run after this method.
            iCellSize = iCellSizeZ;
            iBgSize = iBgSizeZ;

            goZoom.GetComponent<Image>().sprite = spZoomIn;
            

            // Pen and zoom are exclusive; zooming in turns pen off.
            if (bPenMode)
            {
                bPenMode = false;
                goPen.GetComponent<Image>().sprite = spPenOff;
                goDragPen.SetActive(false);
            }

            // The keypad's arrows page the zoom window while zoomed.
            goPad.SetActive(true);
            goPad.GetComponent<Image>().sprite = spPad_15;

            goBtnX.transform.localPosition = new Vector3(140, 25, 0);
            goBtnV.transform.localPosition = new Vector3(160, 25, 0);
            goMask.GetComponent<RectTransform>().sizeDelta = new Vector2(iBgSize, iBgSize);

            goSel.SetActive(false);
            lineX.SetActive(false);
            lineY.SetActive(false);
            rtS.sizeDelta = new Vector2(iCellSize, iCellSize);

            // Zooming in always starts at the top-left page.
            iZoomX = 0;
            iZoomY = 0;
            goLine_20.SetActive(true);
            if (iCol == 15)
            {
                // A 15 grid's images become 15 * 45 = 675 units, so each cell is 45 units and only
                // the top-left 450 units show at page 0.
                goLine_20.transform.localPosition = new Vector3(-20, 20, 0);
                //게임 판 size(15*15 -> 5*5 set(20*20) size)
                goLine_20.GetComponent<RectTransform>().sizeDelta = new Vector2(86, 86);
                //배경 크기 조절(15*15 -> 5*5 set(20*20) size)
                xImg.GetComponent<RectTransform>().sizeDelta = new Vector2(675, 675);
                dotImg.GetComponent<RectTransform>().sizeDelta = new Vector2(675, 675);
            }
            else
            {
                goLine_20.transform.localPosition = new Vector3(-30, 30, 0);
                //게임 판 size(20*20 -> 5*5 set(20*20) size)
                goLine_20.GetComponent<RectTransform>().sizeDelta = new Vector2(66, 66);
                //배경 크기 조절(20*20 -> 5*5 set(20*20) size)
                xImg.GetComponent<RectTransform>().sizeDelta = new Vector2(900, 900);
                // A 20 grid's images become 20 * 45 = 900 units.
                dotImg.GetComponent<RectTransform>().sizeDelta = new Vector2(900, 900);
            }
            goZoomNumX.SetActive(true);
            goZoomNumY.SetActive(true);
            SetZoomPosText();

            goSel.GetComponent<RectTransform>().sizeDelta = new Vector2(iCellSize, iCellSize);
            lineX.GetComponent<RectTransform>().sizeDelta = new Vector2(iCellSize, 140);
            lineY.GetComponent<RectTransform>().sizeDelta = new Vector2(108, iCellSize);            

            // Clue label cells follow the zoomed cell size so the clue strips stay aligned with
            // the stretched board.
            GridLayoutGroup topGrid = topNum.GetComponent<GridLayoutGroup>();
            topGrid.cellSize = new Vector2(iCellSize - 2, 140);
            GridLayoutGroup leftGrid = leftNum.GetComponent<GridLayoutGroup>();
            leftGrid.cellSize = new Vector2(140, iCellSize - 2);
            goMaskTop.GetComponent<RectTransform>().sizeDelta = new Vector2(iBgSize, 140);
            goMaskLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(140, iBgSize);
            
            // The zoomed 10 by 10 line grid replaces the full grid.
            goLineBg.transform.parent.gameObject.SetActive(false);
            goLineBgZ.transform.parent.gameObject.SetActive(true);
            goPadImgDot.SetActive(true);
            goPadImgX.SetActive(true);
            goPadImagLine.SetActive(true);

            goZoomNumBgUp.SetActive(true);
            goZoomNumBgLeft.SetActive(true);
        }
        else
        {
            // Zooming out restores the original cell and board sizes and hides the keypad.
            iCellSize = iCellSizeOri;
            iBgSize = iBgSizeOri;
            goZoom.GetComponent<Image>().sprite = spZoomOut;
            goPad.SetActive(false);
            goPad.GetComponent<Image>().sprite = spPad_10;
            goLine_20.SetActive(false);
            goZoomNumX.SetActive(false);
            goZoomNumY.SetActive(false);

            goBtnX.transform.localPosition = new Vector3(-20, 25, 0);
            goBtnV.transform.localPosition = new Vector3(20, 25, 0);
            goMask.GetComponent<RectTransform>().sizeDelta = new Vector2(iBgSize, iBgSize);
            goSel.GetComponent<RectTransform>().sizeDelta = new Vector2(iCellSize, iCellSize);
            lineX.GetComponent<RectTransform>().sizeDelta = new Vector2(iCellSize, 140);
            lineY.GetComponent<RectTransform>().sizeDelta = new Vector2(108, iCellSize);
            // The page offsets applied by SetZoomPageMove are undone here.
            topNum.transform.localPosition = new Vector3(0, 0, 0);
            leftNum.transform.localPosition = new Vector3(0, 0, 0);
            goMaskTop.GetComponent<RectTransform>().sizeDelta = new Vector2(iBgSize, 140);
            goMaskLeft.GetComponent<RectTransform>().sizeDelta = new Vector2(140, iBgSize);
            GridLayoutGroup topGrid = topNum.GetComponent<GridLayoutGroup>();
            topGrid.cellSize = new Vector2(iCellSize - 2, 140);
            GridLayoutGroup leftGrid = leftNum.GetComponent<GridLayoutGroup>();
            leftGrid.cellSize = new Vector2(140, iCellSize - 2);
            goLineBg.transform.parent.gameObject.SetActive(true);
            goLineBgZ.transform.parent.gameObject.SetActive(false);
            xImg.GetComponent<RectTransform>().sizeDelta = new Vector2(iBgSize, iBgSize);
            dotImg.GetComponent<RectTransform>().sizeDelta = new Vector2(iBgSize, iBgSize);
            dotImg.transform.localPosition = new Vector3(0, 0, 0);
            xImg.transform.localPosition = new Vector3(0, 0, 0);
            goPadImgDot.SetActive(false);
            goPadImgX.SetActive(false);
            goPadImagLine.SetActive(false);

            goZoomNumBgUp.SetActive(false);
            goZoomNumBgLeft.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles zoom, applies it and saves it; the saved pen choice is set to off.
    /// </summary>
    public void BtnClickZoom()
    {
        if (bEnd)
        {
            return;
        }

        GameManager.Instance.EffectSoundPlay("Btn");

        bZoomIn = !bZoomIn;

        SetZoomModeChange();        
        if (bZoomIn)
        {
            PlayerPrefs.SetInt("iZoomIn", 1);
        }
        else
        {
            PlayerPrefs.SetInt("iZoomIn", 0);
        }
        PlayerPrefs.SetInt("iPenMode", 0);
    }

    /// <summary>
    /// Moves the board images and clue strips to show the current page; 225 units is 5 cells of 45,
    /// one page step. Example at page (1, 2): the images move to (-225, 450), the column labels
    /// read 6 to 15 and the row labels 11 to 20.
    /// </summary>
    public void SetZoomPageMove()
    {
        SetZoomPosText();
        Vector3 vec = new Vector3(-(iZoomX * 225), (iZoomY * 225), 0);
        dotImg.transform.localPosition = vec;
        xImg.transform.localPosition = vec;
        topNum.transform.localPosition = new Vector3(-(iZoomX * 225), 0, 0);
        leftNum.transform.localPosition = new Vector3(0, (iZoomY * 225), 0);
    }

    public void SetZoomPosText()
    {
        for (int i = 0; i < 10; i++)
        {
            // Label i shows cell i + 1 of the window plus 5 per page, so at page 2 the first label
            // reads 11.
            zoomTextUp[i].text = (i + 1 + iZoomX * 5).ToString();
            zoomTextLeft[i].text = (i + 1 + iZoomY * 5).ToString();
        }
    }

    /// <summary>
    /// Toggles pen mode, which the pointer handlers treat as cursor placement only. Turning pen on
    /// leaves zoom first, so the cursor and selection below are placed with the unzoomed cell size;
    /// both branches save zoom as off.
    /// </summary>
    public void BtnPenClick()
    {
        if (bEnd)
        {
            return;
        }

        GameManager.Instance.EffectSoundPlay("Btn");

        if (bPenMode)
        {
            bPenMode = false;
            PlayerPrefs.SetInt("iPenMode", 0);
            goPen.GetComponent<Image>().sprite = spPenOff;
            goDragPen.SetActive(false);
            lineX.SetActive(false);
            lineY.SetActive(false);
            goSel.SetActive(false);
        }
        else
        {
            bPenMode = true;
            PlayerPrefs.SetInt("iPenMode", 1);
            goPen.GetComponent<Image>().sprite = spPenOn;

            if (bZoomIn)
            {
                bZoomIn = false;
                goZoom.GetComponent<Image>().sprite = spZoomOut;
                SetZoomModeChange();
            }
            goDragPen.SetActive(true);
            lineX.SetActive(true);
            lineY.SetActive(true);
            rtX.localPosition = new Vector3((iMoveX - 1) * iCellSize, 0, 0);
            rtY.localPosition = new Vector3(0, -(iMoveY - 1) * iCellSize, 0);

            goSel.SetActive(true);
            rtS.sizeDelta = new Vector2(iCellSize, iCellSize);
            rtS.localPosition = new Vector3((iMoveX - 1) * iCellSize, -(iMoveY - 1) * iCellSize, 0);

            // DragPen receives the 1-based column and row of the cursor.
            goDragPen.GetComponent<DragPen>().SetPos(iMoveX, iMoveY);
        }
        PlayerPrefs.SetInt("iZoomIn", 0);
    }

    /// <summary>
    /// Opens the pause popup and blocks board input; iTween.ScaleFrom makes the popup's BgImg child
    /// grow from half size to its set scale over 0.2 s.
    /// </summary>
    public void BackBtnClicked()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        bPausePop = true;
        goPausePop.SetActive(true);

        GameObject goBG = goPausePop.transform.Find("BgImg").gameObject;
        iTween.ScaleFrom(goBG, new Vector3(0.5f, 0.5f, 1.0f), 0.2f);
    }

    /// <summary>
    /// Steps back one recorded edit in free mode. The first undo after new edits starts at the
    /// newest step; each further undo moves one step back. Example with 3 steps: undos restore
    /// aBack[2], then [1], then [0], and after [0] the button is disabled.
    /// </summary>
    public void BtnClickUndo()
    {
        if (bEnd)
        {
            return;
        }

        // Alpha 0.3 is the disabled flag; every shown write sets it to exactly 0.3f or 1, so the
        // float comparison is exact.
        if (goUndo.GetComponent<Image>().color.a == 0.3f)
        {
            return;
        }

        GameManager.Instance.EffectSoundPlay("Btn");

        // bNowBack false means edits were recorded since the last undo, so the index restarts at
        // the newest step. It then stays true, which makes the next new edit or hint clear both
        // history lists, undone steps included.
        if (!bNowBack)
        {
            bNowBack = true;
            iBackNum = aBack.Count - 1;
        }
        else
        {
            iBackNum--;
        }

        if (iBackNum == 0)
        {
            goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            goRedo.GetComponent<Image>().color = new Color(1, 1, 1, 1.0f);
        }
        else
        {
            goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 1.0f);
            goRedo.GetComponent<Image>().color = new Color(1, 1, 1, 1.0f);
        }

        BackExeReset ();
    }

    /// <summary>
    /// Reapplies aDNow[iBackNum], the after-state of the step most recently undone, then moves the
    /// index forward. Example with 3 steps undone to index 0: redos apply aDNow[0], [1] and [2];
    /// the last one disables redo and clears bNowBack, so the next undo restarts from the newest
    /// step.
    /// </summary>
    public void BtnClickRedo()
    {
        if (bEnd)
        {
            return;
        }

        if (goRedo.GetComponent<Image>().color.a == 0.3f)
        {
            return;
        }



        GameManager.Instance.EffectSoundPlay("Btn");

        // With a single recorded step, redo returns to index 0, the only entry.
        if (aDNow.Count == 1)
        {
            iBackNum = 0;
            bNowBack = false;
            goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 1.0f);
            goRedo.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
        }
        else if (iBackNum == aDNow.Count - 1)
        {
            bNowBack = false;
            goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 1.0f);
            goRedo.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
        }
        else
        {
            goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 1.0f);
            goRedo.GetComponent<Image>().color = new Color(1, 1, 1, 1.0f);
        }
        
        // The step is applied before the index moves forward, so iBackNum then points one past it.
        BackExeReset(true);

        iBackNum++;
    }

    /// <summary>
    /// Refreshes every row and column label with the rule set's refresh method. Passing (i, i)
    /// updates row i and column i in one call. aXCheck is emptied before and after, so automatic X
    /// marks made during the pass are counted once.
    /// </summary>
    public void ResetBlock()
    {
        int i;
        aXCheck = new List<string>();
        for (i = 0; i < iCol; i++)
        {
            if (PlayerPrefs.GetInt("iCheckError") == 1)
            {
                ShowPuzzleNum(i, i);
            }
            else
            {
                ShowPuzzleNum2(i, i);
            }
        }

        aXCheck = new List<string>();
    }


    /// <summary>
    /// Writes one history step back into the board: bNow picks aDNow (redo) over aBack (undo) at
    /// iBackNum. Counts are restored from the step, each cell's state is copied and repainted, and
    /// only then are clues refreshed, so CheckNumEnd sees every restored cell. Refresh uses
    /// iCheckEnd 0, so no automatic X is placed or recorded during replay.
    /// </summary>
    public void BackExeReset(bool bNow = false)
    {
        int iLen, i, iX, iY;
        Dictionary<string, int> temp;
        DataBack aTemp;
        if (bNow)
        {
            aTemp = aDNow[iBackNum];
        }
        else
        {
            aTemp = aBack[iBackNum];
        }

        iLen = aTemp.aInfo.Count;
        iRcount = aTemp.iRcount;
        iWNum = aTemp.iWNum;

        for (i = 0; i < iLen; i++)
        {
            
            temp = aTemp.aInfo[i];

            iX = temp["iX"];
            iY = temp["iY"];

            aNo[iX][iY] = temp["iNo"];
            aD[iX][iY]["iFrame"] = temp["iFrame"];
            aD[iX][iY]["iXFrame"] = temp["iXFrame"];
            // An X mark is drawn first; otherwise iFrame 1 is drawn blank and anything else as
            // filled.
            if (temp["iXFrame"] == 2)
            {
                drawDotX(2, iX, iY);
            }
            else if (temp["iFrame"] == 1)
            {
                drawDotX(1, iX, iY);
            }
            else
            {
                drawDotX(4, iX, iY);
            }

            
        }

        for (i = 0; i < iLen; i++)
        {
            temp = aTemp.aInfo[i];

            iX = temp["iX"];
            iY = temp["iY"];

            ShowPuzzleNum2(iX, iY, 0);
        }
    }

    /// <summary>
    /// Applies the current action to the selected cells. The selection is read from rtS: its width
    /// and height in cells give a single cell, a row run or a column run, which is expanded into
    /// arrF as [row, column] pairs. Then, by rule set and by fill or X mode, cells are filled,
    /// X-marked or cleared, counts and line tallies updated, clues refreshed and, in free mode, the
    /// change recorded for undo.
    /// </summary>
    public void ChangeDataUp()
    {

        // sendData collects the before-state of each changed cell and sendData2 its after-state,
        // for aBack and aDNow.
        List<Dictionary<string, int>> sendData = new List<Dictionary<string, int>>();
        List<Dictionary<string, int>> sendData2 = new List<Dictionary<string, int>>();

        Dictionary<string, int> temp;
        int i, x, y, iX, iY, iRunStart, iRunEnd, iLen;
        bool bChk;
        bool b1 = false;
        bool b2 = false;

        List<int[]> arrF = new List<int[]>();
        // Counts as they were before this action, stored with the undo entry.
        int tempR = iRcount, tempW = iWNum;
        // Example: a three-cell horizontal drag with 30-unit cells leaves rtS 90 wide and 30 tall,
        // so x = 3 and y = 1.
        x = (int)(rtS.rect.width / iCellSize);
        y = (int)(rtS.rect.height / iCellSize);

        // While zoomed the cursor and start are window-relative; 5 cells per page are added to
        // reach board positions. Example at page 1, iMoveX 3 becomes 8.
        if (bZoomIn)
        {
            iMoveX = iMoveX + (iZoomX * 5);
            iMoveY = iMoveY + (iZoomY * 5);

            iStartX = iStartX + (iZoomX * 5);
            iStartY = iStartY + (iZoomY * 5);
        }

        if (x == 1 && y == 1)
        {
            // arrF holds {row, column} pairs with 0-based indices. iX is the row taken from the
            // Y cursor and iY is the column taken from the X cursor.
            iX = iMoveY - 1;
            iY = iMoveX - 1;

            arrF.Add(new int[2] { iX, iY });
        }
        else
        {
            if (x > 1)
            {
                iX = iMoveY - 1;
                if (iStartX < iMoveX)
                {
                    // iRunStart..iRunEnd is a half-open column range that works in either drag
                    // direction. For example, a start of 7 and a move to 4 gives columns 3..6.
                    iRunStart = iStartX - 1;
                    iRunEnd = iMoveX;
                }
                else
                {
                    iRunEnd = iStartX;
                    iRunStart = iMoveX - 1;
                }
                // b1 and b2 decide a whole-run toggle: b1 turns false in X mode, and b2 in
                // free-mode fill, when any selected cell is untouched and unmarked. A false flag
                // means mark or fill the whole run; a true one means every cell was already marked
                // or filled, so the run is cleared.
                b1 = true;
                b2 = true;
                for (i = iRunStart; i < iRunEnd; i++)
                {
                    arrF.Add(new int[2] { iX, i });

                    if (PlayerPrefs.GetInt("iCheckError") == 1)
                    {
                        if (bXMode && aD[iX][i]["iFrame"] == 1 && aD[iX][i]["iXFrame"] == 1)
                        {
                            b1 = false;
                        }
                    }
                    else
                    {
                        if (bXMode)
                        {
                            if (aD[iX][i]["iFrame"] == 1 && aD[iX][i]["iXFrame"] == 1)
                            {
                                b1 = false;
                            }
                        }
                        else
                        {
                            if (aD[iX][i]["iFrame"] == 1 && aD[iX][i]["iXFrame"] == 1)
                            {
                                b2 = false;
                            }
                        }
                    }
                }
            }
            else if (y > 1)
            {
                // A column run mirrors the row case: iY is fixed and rows from iRunStart to
                // iRunEnd - 1 are collected.
                iY = iMoveX - 1;
                if (iStartY < iMoveY)
                {
                    iRunStart = iStartY - 1;
                    iRunEnd = iMoveY;
                }
                else
                {
                    iRunEnd = iStartY;
                    iRunStart = iMoveY - 1;
                }
                b1 = true;
                b2 = true;
                for (i = iRunStart; i < iRunEnd; i++)
                {
                    arrF.Add(new int[2] { i, iY });

                    if (PlayerPrefs.GetInt("iCheckError") == 1)
                    {
                        if (bXMode && aD[i][iY]["iFrame"] == 1 && aD[i][iY]["iXFrame"] == 1)
                        {
                            b1 = false;
                        }
                    }
                    else
                    {
                        if (bXMode)
                        {
                            if (aD[i][iY]["iFrame"] == 1 && aD[i][iY]["iXFrame"] == 1)
                            {
                                b1 = false;
                            }
                        }
                        else
                        {
                            if (aD[i][iY]["iFrame"] == 1 && aD[i][iY]["iXFrame"] == 1)
                            {
                                b2 = false;
                            }
                        }
                    }
                }
            }
        }

        iLen = arrF.Count;

        if (PlayerPrefs.GetInt("iCheckError") == 1)
        {
            // Error mode with X: filled and red cells keep their state; a single untouched cell
            // toggles its X, and a run is X'd or cleared as a whole by b1.
            if (bXMode)
            {
                for (i = 0; i < iLen; i++)
                {
                    iX = arrF[i][0];
                    iY = arrF[i][1];
                    temp = aD[iX][iY];
                    if (temp["iFrame"] == 1)
                    {
                        //1칸 빈칸 - 빈칸
                        if (iLen == 1)
                        {
                            if (temp["iXFrame"] == 1)
                            {
                                temp["iXFrame"] = 2;
                                drawDotX(2, iX, iY);
                            }
                            else
                            {
                                temp["iXFrame"] = 1;
                                drawDotX(1, iX, iY);
                            }
                        }
                        else
                        {
                            if (!b1)
                            {
                                temp["iXFrame"] = 2;
                                drawDotX(2, iX, iY);
                            }
                            else
                            {
                                temp["iXFrame"] = 1;
                                drawDotX(1, iX, iY);
                            }
                        }
                    }

                }
            }
            else if (bFMode)
            {
                // Error mode with fill: the first untouched, unmarked cell whose answer is blank
                // becomes a red X and costs one life, and nothing else in the selection changes.
                bChk = false;

                for (i = 0; i < iLen; i++)
                {
                    iX = arrF[i][0];
                    iY = arrF[i][1];
                    temp = aD[iX][iY];
                    if (temp["iFrame"] == 1 && temp["iXFrame"] == 1 && temp["iAns"] == 0)
                    {
                        bChk = true;

                        temp["iFrame"] = 3;
                        iWNum++;
                        drawDotX(3, iX, iY);
                        // One wrong cell per action at most.
                        break;
                    }
                }

                if (!bChk)
                {
                    // A single correct cell is filled, its row and column tallies updated and its
                    // clues refreshed; a single X'd cell has its X removed instead.
                    if (iLen == 1)
                    {
                        iX = arrF[0][0];
                        iY = arrF[0][1];
                        temp = aD[iX][iY];
                        if (temp["iFrame"] == 1 && temp["iXFrame"] == 1)
                        {
                            if (temp["iAns"] == 0)
                            {
                                temp["iFrame"] = 3;
                                iWNum++;
                                bChk = true;

                                drawDotX(3, iX, iY);
                            }
                            else
                            {
                                temp["iFrame"] = 2;
                                iRcount++;
                                aXRnum[iX]["iRnum2"] = aXRnum[iX]["iRnum2"] + 1;
                                aYRnum[iY]["iRnum2"] = aYRnum[iY]["iRnum2"] + 1;

                                if (aXRnum[iX]["iRnum"] == aXRnum[iX]["iRnum2"])
                                {
                                    aLe[iX] = 1;
                                }
                                if (aYRnum[iY]["iRnum"] == aYRnum[iY]["iRnum2"])
                                {
                                    aUe[iY] = 1;
                                }

                                drawDotX(4, iX, iY);

                                ShowPuzzleNum(iX, iY);
                            }
                        }
                        else if (temp["iFrame"] == 1 && temp["iXFrame"] == 2)
                        {
                            temp["iXFrame"] = 1;
                            drawDotX(1, iX, iY);
                        }

                    }
                    else
                    {
                        // A run fills every untouched, unmarked cell; X'd cells are skipped.
                        for (i = 0; i < iLen; i++)
                        {
                            iX = arrF[i][0];
                            iY = arrF[i][1];
                            temp = aD[iX][iY];
                            if (temp["iFrame"] == 1 && temp["iXFrame"] == 1)
                            {
                                if (temp["iAns"] == 0)
                                {
                                    temp["iFrame"] = 3;
                                    iWNum++;
                                    bChk = true;

                                    drawDotX(3, iX, iY);
                                }
                                else
                                {
                                    temp["iFrame"] = 2;
                                    iRcount++;
                                    aXRnum[iX]["iRnum2"] = aXRnum[iX]["iRnum2"] + 1;
                                    aYRnum[iY]["iRnum2"] = aYRnum[iY]["iRnum2"] + 1;

                                    if (aXRnum[iX]["iRnum"] == aXRnum[iX]["iRnum2"])
                                    {
                                        aLe[iX] = 1;
                                    }
                                    if (aYRnum[iY]["iRnum"] == aYRnum[iY]["iRnum2"])
                                    {
                                        aUe[iY] = 1;
                                    }

                                    drawDotX(4, iX, iY);

                                    ShowPuzzleNum(iX, iY);
                                }
                            }
                        }
                    }

                }

                // bChk is true only when a wrong fill was made.
                if (bChk)
                {
                    GameManager.Instance.EffectSoundPlay("WrongAnswer");
                }

                // Every error-mode fill action ends with the win and loss check.
                CheckGameEnd();
            }
        }
        else
        {
            // The first edit after start or after an undo clears both history lists, disables redo
            // and enables undo, so undone steps are discarded.
            if (bNowBack)
            {
                bNowBack = false;
                aBack = new List<DataBack>();
                aDNow = new List<DataBack>();
                goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                goRedo.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            }

            if (bXMode)
            {
                // Free mode, X on one cell: an untouched cell toggles its X mark, and a filled
                // cell is cleared back to blank with its right or wrong count reversed.
                if (iLen == 1)
                {
                    iX = arrF[0][0];
                    iY = arrF[0][1];
                    temp = aD[iX][iY];
                    // Snapshot taken before any change.
                    sendData.Add(new Dictionary<string, int>() 
                        { 
                        {"iX", iX },
                        {"iY", iY },
                        { "iFrame", temp["iFrame"] },
                        { "iXFrame", temp["iXFrame"] },
                        { "iNo", aNo[iX][iY] },
                        });

                    if (temp["iFrame"] == 1)
                    {
                        if (temp["iXFrame"] == 1)
                        {
                            temp["iXFrame"] = 2;
                            drawDotX(2, iX, iY);
                        }
                        else
                        {
                            temp["iXFrame"] = 1;
                            drawDotX(1, iX, iY);
                        }
                    }
                    else
                    {
                        if (temp["iAns"] == 1)
                        {
                            iRcount--;

                            aXRnum[iX]["iRnum2"] = aXRnum[iX]["iRnum2"] - 1;
                            aYRnum[iY]["iRnum2"] = aYRnum[iY]["iRnum2"] - 1;
                        }
                        else
                        {
                            iWNum--;
                        }
                        aNo[iX][iY] = 0;
                        temp["iFrame"] = 1;
                        temp["iXFrame"] = 1;
                        drawDotX(1, iX, iY);
                    }

                    sendData2.Add(new Dictionary<string, int>() 
                        { 
                        {"iX", iX },
                        {"iY", iY },
                        { "iFrame", temp["iFrame"] },
                        { "iXFrame", temp["iXFrame"] },
                        { "iNo", aNo[iX][iY] },
                        });


                    // aBack gets the before-state with the counts from the start of the call and
                    // aDNow the after-state with current counts; beyond iBackMax steps the oldest
                    // pair is dropped.
                    aBack.Add(new DataBack(sendData, tempR, tempW));
                    aDNow.Add(new DataBack(sendData2, iRcount, iWNum));

                    if (aBack.Count > iBackMax)
                    {
                        aBack.RemoveAt(0);
                        aDNow.RemoveAt(0);
                    }

                    // Clues refresh with iCheckEnd 0, so an X edit never triggers automatic X
                    // marks.
                    aXCheck = new List<string>();
                    ShowPuzzleNum2(iX, iY, 0);
                    aXCheck = new List<string>();
                }
                else
                {
                    // Free mode, X on a run: filled cells are skipped, and the rest are all marked
                    // or all cleared according to b1.
                    for (i = 0; i < iLen; i++)
                    {
                        iX = arrF[i][0];
                        iY = arrF[i][1];
                        temp = aD[iX][iY];

                        if (temp["iFrame"] != 2)
                        {

                            sendData.Add(new Dictionary<string, int>() 
                            { 
                            {"iX", iX },
                            {"iY", iY },
                            { "iFrame", temp["iFrame"] },
                            { "iXFrame", temp["iXFrame"] },
                            { "iNo", aNo[iX][iY] },
                            });

                            if (!b1)
                            {
                                temp["iXFrame"] = 2;
                                drawDotX(2, iX, iY);
                            }
                            else
                            {
                                temp["iXFrame"] = 1;
                                drawDotX(1, iX, iY);
                            }

                            sendData2.Add(new Dictionary<string, int>() 
                            { 
                            {"iX", iX },
                            {"iY", iY },
                            { "iFrame", temp["iFrame"] },
                            { "iXFrame", temp["iXFrame"] },
                            { "iNo", aNo[iX][iY] },
                            });
                        }
                    }

                    aBack.Add(new DataBack(sendData, tempR, tempW));
                    aDNow.Add(new DataBack(sendData2, iRcount, iWNum));
                    // A recorded step makes undo available.
                    goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    if (aBack.Count > iBackMax)
                    {
                        aBack.RemoveAt(0);
                        aDNow.RemoveAt(0);
                    }
                }
            }
            else if (bFMode)
            {
                
                // Free mode, fill on one cell: a blank cell becomes filled even if it carried an
                // X, counting right or wrong by its answer, and a filled cell is cleared. A wrong
                // fill only raises iWNum, which blocks the win.
                if (iLen == 1)
                {
                    iX = arrF[0][0];
                    iY = arrF[0][1];
                    temp = aD[iX][iY];
                    sendData.Add(new Dictionary<string, int>() 
                        { 
                        {"iX", iX },
                        {"iY", iY },
                        { "iFrame", temp["iFrame"] },
                        { "iXFrame", temp["iXFrame"] },
                        { "iNo", aNo[iX][iY] },
                        });

                    if (temp["iFrame"] == 1)
                    {
                        if (temp["iAns"] == 1)
                        {
                            iRcount++;

                            aXRnum[iX]["iRnum2"] = aXRnum[iX]["iRnum2"] + 1;
                            aYRnum[iY]["iRnum2"] = aYRnum[iY]["iRnum2"] + 1;
                        }
                        else
                        {
                            iWNum++;
                        }
                        aNo[iX][iY] = 1;
                            temp["iFrame"] = 2;
                            temp["iXFrame"] = 1;

                        drawDotX(4, iX, iY);
                    }
                    else
                    {
                        aNo[iX][iY] = 0;
                        temp["iFrame"] = 1;
                        temp["iXFrame"] = 1;
                        drawDotX(1, iX, iY);
                        if (temp["iAns"] == 1)
                        {
                            iRcount--;

                            aXRnum[iX]["iRnum2"] = aXRnum[iX]["iRnum2"] - 1;
                            aYRnum[iY]["iRnum2"] = aYRnum[iY]["iRnum2"] - 1;
                        }
                        else
                        {
                            iWNum--;
                        }
                    }

                    sendData2.Add(new Dictionary<string, int>() 
                        { 
                        {"iX", iX },
                        {"iY", iY },
                        { "iFrame", temp["iFrame"] },
                        { "iXFrame", temp["iXFrame"] },
                        { "iNo", aNo[iX][iY] },
                        });


                    // The step is recorded before the clue refresh below.
                    aBack.Add(new DataBack(sendData, tempR, tempW));
                    aDNow.Add(new DataBack(sendData2, iRcount, iWNum));
                    if (aBack.Count > iBackMax)
                    {
                        aBack.RemoveAt(0);
                        aDNow.RemoveAt(0);
                    }

                    aXCheck = new List<string>();
                    // The step has to be in aBack and aDNow already, because a finished line's
                    // automatic X marks are appended to the last step by SetEndLine_L and
                    // SetEndLine_U.
                    ShowPuzzleNum2(iX, iY, 1);
                    aXCheck = new List<string>();


                }
                else
                {
                    // Free mode, fill on a run: X'd cells are skipped and the rest are all filled
                    // or all cleared by b2; counts change only for cells whose state actually
                    // changes.
                    for (i = 0; i < iLen; i++)
                    {
                        iX = arrF[i][0];
                        iY = arrF[i][1];
                        temp = aD[iX][iY];

                        if (temp["iXFrame"] == 1)
                        {
                            sendData.Add(new Dictionary<string, int>() 
                                { 
                                {"iX", iX },
                                {"iY", iY },
                                { "iFrame", temp["iFrame"] },
                                { "iXFrame", temp["iXFrame"] },
                                { "iNo", aNo[iX][iY] },
                                });


                            if (!b2)
                            {
                                if (temp["iAns"] == 1 && temp["iFrame"] == 1)
                                {
                                    iRcount++;

                                    aXRnum[iX]["iRnum2"] = aXRnum[iX]["iRnum2"] + 1;
                                    aYRnum[iY]["iRnum2"] = aYRnum[iY]["iRnum2"] + 1;
                                }
                                else if (temp["iAns"] == 0 && temp["iFrame"] == 1)
                                {
                                    iWNum++;
                                }
                                aNo[iX][iY] = 1;
                                    temp["iFrame"] = 2;
                                    temp["iXFrame"] = 1;

                                drawDotX(4, iX, iY);
                            }
                            else
                            {
                                if (temp["iAns"] == 1 && temp["iFrame"] == 2)
                                {
                                    iRcount--;

                                    aXRnum[iX]["iRnum2"] = aXRnum[iX]["iRnum2"] - 1;
                                    aYRnum[iY]["iRnum2"] = aYRnum[iY]["iRnum2"] - 1;
                                }
                                else if (temp["iAns"] == 0 && temp["iFrame"] == 2)
                                {
                                    iWNum--;
                                }
                                aNo[iX][iY] = 0;
                                temp["iFrame"] = 1;
                                temp["iXFrame"] = 1;

                                drawDotX(1, iX, iY);
                            }

                            sendData2.Add(new Dictionary<string, int>() 
                                { 
                                {"iX", iX },
                                {"iY", iY },
                                { "iFrame", temp["iFrame"] },
                                { "iXFrame", temp["iXFrame"] },
                                { "iNo", aNo[iX][iY] },
                                });
                        }
                    }

                    aBack.Add(new DataBack(sendData, tempR, tempW));
                    aDNow.Add(new DataBack(sendData2, iRcount, iWNum));
                    goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                    if (aBack.Count > iBackMax)
                    {
                        aBack.RemoveAt(0);
                        aDNow.RemoveAt(0);
                    }
                    

                    // aXCheck is shared across all these refreshes, so a cell reached through
                    // several finished lines gets one automatic X and one history entry.
                    aXCheck = new List<string>();
                    for (i = 0; i < iLen; i++)
                    {
                        iX = arrF[i][0];
                        iY = arrF[i][1];
                        
                        ShowPuzzleNum2(iX, iY, 1);
                    }
                    aXCheck = new List<string>();

                }
                CheckGameEnd();
            }
        }
    }

    /// <summary>
    /// Paints one cell onto the two board textures. Type 1 clears the cell, 2 draws a white X, 3
    /// draws a red X for a wrong fill, and 4 shows the filled colour. iRow is the grid row and
    /// iColumn the grid column. Textures count rows from the bottom, so row iRow is drawn at
    /// iCol - 1 - iRow. For example, on a 10-grid row 0 lands at texture row 9.
    /// </summary>
    void drawDotX(int iType, int iRow, int iColumn)
    {
        if (iType == 1)
        {
            // Example on a 15 grid: row 2, column 4 sets texDot pixel (4, 12) and writes the
            // 30-pixel block at (120, 360) in texXImg.
            texDot.SetPixel(iColumn, iCol - 1 - iRow, Color.clear);
            // Apply uploads the change so the cell shows at once; it runs after each write.
            texDot.Apply();
            texXImg.SetPixels(iColumn * iCellSizeOri, (iCol - 1 - iRow) * iCellSizeOri, iCellSizeOri, iCellSizeOri, colorEmpty);
            texXImg.Apply();
        }
        else if (iType == 2)
        {
            texDot.SetPixel(iColumn, iCol - 1 - iRow, Color.clear);
            texDot.Apply();
            texXImg.SetPixels(iColumn * iCellSizeOri, (iCol - 1 - iRow) * iCellSizeOri, iCellSizeOri, iCellSizeOri, colorXwhite);
            texXImg.Apply();
        }
        else if (iType == 3)
        {
            // A red X replaces the icon block only; texDot is left as it is.
            texXImg.SetPixels(iColumn * iCellSizeOri, (iCol - 1 - iRow) * iCellSizeOri, iCellSizeOri, iCellSizeOri, colorXred);
            texXImg.Apply();
        }
        else if (iType == 4)
        {
            texXImg.SetPixels(iColumn * iCellSizeOri, (iCol - 1 - iRow) * iCellSizeOri, iCellSizeOri, iCellSizeOri, colorEmpty);
            texXImg.Apply();

            // Normal mode paints the picture's colour from GameManager.Instance.aMapColor at
            // [row][column]; other modes paint black.
            if (GameManager.Instance.iMode == 1)
            {
                texDot.SetPixel(iColumn, iCol - 1 - iRow, GameManager.Instance.aMapColor[iRow][iColumn]);
            }
            else
            {
                texDot.SetPixel(iColumn, iCol - 1 - iRow, Color.black);
            }
            texDot.Apply();
        }
    }

    /// <summary>
    /// Spends one of iMaxHint hints to fill up to iOnceHintNum correct cells the player has not
    /// filled or X'd. When no such cell exists, the hint is not spent.
    /// </summary>
    public void BtnClickHint()
    {
        if (bEnd)
        {
            return;
        }

        GameManager.Instance.EffectSoundPlay("Btn");

        if (iUseHint >= iMaxHint)
        {
            return;
        }

        List<Vector2> arrHintR = new List<Vector2>();

        int i;
        for (i = 0; i < iCol; i++)
        {
            for (int k = 0; k < iCol; k++)
            {
                // Vector2 x holds the row and y the column.
                if (aD[i][k]["iAns"] == 1 && aD[i][k]["iFrame"] == 1 && aD[i][k]["iXFrame"] == 1)
                {
                    arrHintR.Add(new Vector2(i, k));
                }
            }
        }

        if (arrHintR.Count > 0)
        {
            iUseHint++;

            goHint.transform.Find("HintNum").GetComponent<Text>().text = (iMaxHint - iUseHint).ToString();
            //한번에 정해진 개수씩 힌트 보여주기
            if (arrHintR.Count > iOnceHintNum)
            {
                // Random picks without repeats: each chosen cell is removed from the pool. Example
                // on a 20 grid with 10 candidates, 6 of them are revealed.
                List<Vector2> ranArr = new List<Vector2>();
                for (i = 0; i < iOnceHintNum; i++)
                {
                    // The int overload of Random.Range excludes its upper bound, so iRan is always
                    // a valid index.
                    int iRan = UnityEngine.Random.Range(0, arrHintR.Count);
                    ranArr.Add(arrHintR[iRan]);
                    arrHintR.RemoveAt(iRan);
                }
                ShowHint(ranArr);
            }
            else
            {
                ShowHint(arrHintR);
            }

            GameManager.Instance.EffectSoundPlay("ShowHint");
        }
    }

    /// <summary>
    /// Fills the given [row, column] cells as correct, records one undo step in free mode, plays a
    /// hint animation on each, then refreshes every clue and checks for the end. aList can hold at
    /// most as many cells as hintAni has entries, since entry i animates cell i.
    /// </summary>
    public void ShowHint(List<Vector2> aList)
    {
        int i, iX, iY, iLen;
        Dictionary<string, int> temp, temp2;
        List<Dictionary<string, int>> aS = new List<Dictionary<string, int>>();
        List<Dictionary<string, int>> aS2 = new List<Dictionary<string, int>>();

        int tempR = iRcount, tempW = iWNum;

        // The same history rule as ChangeDataUp: the first edit after start or an undo clears both
        // lists.
        if (PlayerPrefs.GetInt("iCheckError") != 1)
        {
            if(bNowBack)
            {
                bNowBack = false;

                aBack = new List<DataBack>();
                aDNow = new List<DataBack>();
                goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                goRedo.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            }
        }

        iLen = aList.Count;
        for (i = 0; i < iLen; i++)
        {
            iX = (int)aList[i].x;
            iY = (int)aList[i].y;
            temp = aD[iX][iY];

            if (PlayerPrefs.GetInt("iCheckError") != 1)
            {
                temp2 = new Dictionary<string, int>() 
                {
                {"iX", iX },
                {"iY", iY },
                { "iFrame", temp["iFrame"] },
                { "iXFrame", temp["iXFrame"] },
                { "iNo", aNo[iX][iY] },
                };
                aS.Add(temp2);
            }

            // Hint cells come from untouched, unmarked answer cells, so each fill adds exactly one
            // right cell.
            temp["iFrame"] = 2;
            aNo[iX][iY] = 1;

            if (PlayerPrefs.GetInt("iCheckError") != 1)
            {
                temp2 = new Dictionary<string, int>() 
                {
                {"iX", iX },
                {"iY", iY },
                { "iFrame", temp["iFrame"] },
                { "iXFrame", temp["iXFrame"] },
                { "iNo", aNo[iX][iY] },
                };
                aS2.Add(temp2);
            }

            iRcount++;

            aXRnum[iX]["iRnum2"] = aXRnum[iX]["iRnum2"] + 1;
            aYRnum[iY]["iRnum2"] = aYRnum[iY]["iRnum2"] + 1;

            // The finished-line flags are set here only with auto X on; ResetBlock below
            // recomputes them in any case.
            if (PlayerPrefs.GetInt("iAutoX") == 1)
            {
                if (aXRnum[iX]["iRnum"] == aXRnum[iX]["iRnum2"])
                {
                    aLe[iX] = 1;
                }
                if (aYRnum[iY]["iRnum"] == aYRnum[iY]["iRnum2"])
                {
                    aUe[iY] = 1;
                }
            }
            drawDotX(4, iX, iY);

            hintAni[i].GetComponent<RectTransform>().sizeDelta = new Vector2(iCellSize, iCellSize);
            // Placed relative to the visible zoom page. Example with 45-unit cells at page (1, 0):
            // column 7 sits at x = (7 - 5) * 45 = 90.
            hintAni[i].GetComponent<RectTransform>().localPosition = new Vector3((iY - (iZoomX * 5)) * iCellSize, -(iX - (iZoomY * 5)) * iCellSize, 0);
            hintAni[i].GetComponent<Animator>().SetTrigger("start_t");
        }

        if (PlayerPrefs.GetInt("iCheckError") != 1)
        {
            aBack.Add(new DataBack(aS,tempR,tempW));
            aDNow.Add(new DataBack(aS2, iRcount, iWNum));
            goUndo.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            if (aBack.Count > iBackMax)
            {
                aBack.RemoveAt(0);
                aDNow.RemoveAt(0);
            }
        }

        // A full refresh, since one hint can finish several lines at once.
        ResetBlock();
        CheckGameEnd();
    }

    //game pop up
    public void ClickedBtnList()
    {
        // Leaves the puzzle for the list scene of the current mode and discards the save, so the
        // puzzle starts fresh next time.
        GameManager.Instance.EffectSoundPlay("Btn");

        RemoveSaveGame();
        if (GameManager.Instance.iMode == 1)//노멀일 때
        {
            GameManager.Instance.MoveScene("Sub2_1");
        }
        else//스토리 일 때
        {
            GameManager.Instance.MoveScene("Sub2_2");
        }
    }

    public void ClickedBtnSaveList()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        // The board is saved before the scene changes, so the next visit resumes it.
        SavePlayingGame();

        if (GameManager.Instance.iMode == 1)//노멀일 때
        {
            GameManager.Instance.MoveScene("Sub2_1");
        }
        else//스토리 일 때
        {
            GameManager.Instance.MoveScene("Sub2_2");
        }
    }

    public void ClickedBtnRestart()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        goPausePop.SetActive(false);
        bPausePop = false;
        // The save is removed before StartGame so StartGame does not restore the board it is
        // resetting.
        RemoveSaveGame();
        StartGame();
    }

    /// <summary>
    /// Closes the pause popup and resumes play.
    /// </summary>
    public void ClickedBtnExit()
    {
        GameManager.Instance.EffectSoundPlay("Btn");
        goPausePop.SetActive(false);
        bPausePop = false;
    }
}
