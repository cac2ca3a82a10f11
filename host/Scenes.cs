/*
 * Holds the scene specs that Host builds by scene name and the aliases that Wire checks before
 * using a field's own name. The shared fragments PopOption, HowToPages and Popup are joined into
 * several scenes, so editing one changes every scene that includes it.
 */
using System.Collections.Generic;

/// <summary>
/// The scenes the scripts load, one object a line: name, components, '-' for an object that starts
/// inactive, '@x,y[,z]' its local position, '#w,h' its size. Two spaces indent a child. A name with
/// {a-b} is repeated for a..b; a {p|q|..} in that line picks by the repeat's index.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Appended at root level to most scenes; its Panel is what *.popOption resolves to, and its
    /// four CheckBtn copies are wired through the PopOption.obj aliases.
    /// </summary>
    const string PopOption = @"
PopOption PopOption
  Panel -
    BgImg
    CheckBtn_{1-4}
      ImageOn
      ImageOff -
    ButtonX
";

    /// <summary>
    /// The four-space indent puts these lines at depth 2, under the depth-1 line they are joined
    /// after (popHowTo or goHelpPop); each repeat makes pageList_1 to pageList_6 and dotList_1 to
    /// dotList_6, the element names that a list field called pageList or dotList collects.
    /// </summary>
    const string HowToPages = @"
    pageList_{1-6} PlayableDirector -
      Text Text
      Text1 Text
      Text2 Text
    dotList_{1-6} Image
";

    /// <summary>
    /// Also at depth 2, so the BgImg and its Text land under whichever pop line comes just before
    /// the join.
    /// </summary>
    const string Popup = @"
    BgImg
      Text Text
";

    /// <summary>
    /// Keys are the names the scripts pass to LoadScene, and Build reports any name it cannot find.
    /// In Sub2_1, the brace in @{0|600},40 places list_1 at 0,40 and list_2 at 600,40. In Game, the
    /// four keypad buttons get their positions from the same brace scheme.
    /// </summary>
    public static readonly Dictionary<string, string> Specs = new Dictionary<string, string>
    {
        ["Loading"] = @"
GameManager GameManager
  audioBGM AudioSource
  partiFlower ParticleSystem
  adMob AdMobManager
LoadingAni LoadingAni
",
        ["Main"] = @"
MainSceneController MainSceneController
  objMain
  popIntro -
    txt{1-5} Text
  popEixtObj -" + Popup + @"
  popHowTo CanvasHowTo -" + HowToPages + PopOption,
        ["Sub1_1"] = @"
Sub11Manager Sub11Manager
  Set_{1-12}
    IconBg Image
    Icon Image
    Text Text
" + PopOption,
        ["Sub2_1"] = @"
NormalLists
  list_{1-2} NormalList @{0|600},40
    ListOne_{1-15} NormalListOne Image
      Image Image
      SaveIcon -
      TxtSubject Text
      TxtSize Text
Sub21Manager Sub21Manager
  dot1 Image
  dot2 Image
  iconBg Image
  icon Image
  goReviewPop -" + Popup + PopOption,
        ["Sub1_2"] = @"
Sub12Manager Sub12Manager
  Chap_{1-4}
    ChapBg2 Image
    Subject Text
    ChapNum Text
    LeftNum Text
  alertPop -" + Popup + PopOption,
        ["Sub2_2"] = @"
Sub22Manager Sub22Manager
  goMain
    txtPage Text
    txtChap Text
    txtSubject Text
    btnLeft Button
    btnRight Button
    list_{1-3} StoryList @{-570|0|570},50
      imgBg Image
      imgMap Image
      imgLine Image
      bgLock -
      saveIcon -
      txtSize Text
      txtName Text
  popBook PopBook -
    txtPage Text
    txtChap Text
    txtSubject Text
    btnLeft Button
    btnRight Button
    list_{1-3} StoryBookList @{-570|0|570},154
      imgMap Image
      bgLock -
      queImg -
      txtSubject Text
      txtStory Text
  alertPop -" + Popup + @"
  goReviewPop -" + Popup + PopOption,
        ["Game"] = @"
GameSceneManager GameSceneManager
  boardObj GameClickImage
    lines
      goLineBg LineBg
      pf_line LineRenderer -
    linesZ
      goLineBgZ LineBg
      pf_line LineRenderer -
    dotImg Image
    xImg Image
    goMask
    goMaskTop
    goMaskLeft
    topNum GridLayoutGroup
    leftNum GridLayoutGroup
    goZoomNumX
    goZoomNumY
    goZoomNumBgUp
    goZoomNumBgLeft
    goSel
    lineX
    lineY
    goSelNum
      TextNum Text
    hintAni_{1-6} Animator HintAni
    goDragPen DragPen
      Pen_M DragBtnDown
      Pen_V DragBtnDown
  goPad Image @0,-800
    ZoomLine_20
    goPadImgDot Image
    goPadImgX Image
    goPadImagLine Image
    Btn_{U|D|L|R} KeypadBtn Collider2D @{0|0|-60|60},{60|-60|0|0} #20,20
  keys @0,-600
    Btn_{V|X} Image KeypadBtn Collider2D #20,20
  goHand Image
  goPen Image
  goZoom Image
  goUndo Image
  goRedo Image
  goHint
    HintNum Text
  goLife
  goPausePop -
    BgImg
  goHelpPop CanvasHowTo -" + HowToPages + @"
  prefabs -
    pf_top Image
      NumText Text
    pf_left Image
      NumText Text
    pf_life Image
    pf_zoomText Text
",
        ["GameEnd"] = @"
GameEndController GameEndController
  objSuc
    DotImg Image
    SucEffectMask
      Effect
    Subject Text
    DotImgBg -
  objFail -
  obOk
  partiEnding ParticleSystem
CameraTarget CameraTarget @0,5,-10
",
    };

    /// <summary>Fields whose object carries another name: "Type.field" or "*.field" gives the name or path.</summary>
    public static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>
    {
        ["*.popOption"] = "PopOption/Panel",
        ["PopOption.obj_1"] = "CheckBtn_1",
        ["PopOption.obj_2"] = "CheckBtn_2",
        ["PopOption.obj_3"] = "CheckBtn_3",
        ["PopOption.obj_4"] = "CheckBtn_4",
        ["Sub11Manager.objList"] = "Set",
        ["Sub12Manager.objList"] = "Chap",
        ["GameSceneManager.goBtnV"] = "Btn_V",
        ["GameSceneManager.goBtnX"] = "Btn_X",
        ["CameraTarget.m_TargetOffset"] = "partiEnding",
    };
}
