/*
 * Drives boot, the main menu, the how-to guide and the options through Play.Run and Play.Session.
 * Each Run builds a new host on the shipped data, and the test checks both the host's printed log
 * and live objects found with Host.Find. Passing one prefs path to several runs carries saved
 * settings across restarts, while a fresh path from Play.NewPrefs gives a first launch. Most runs
 * begin with "wait 2.1" so that the loading scene has handed over to Main before the other
 * commands are typed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Boot, main menu, how-to guide and options, driven through the host.</summary>
public class StartTests
{
    [Fact]
    public void Boot_ReadsTheDataWritesDefaultsPlaysMusicAndOpensMain()
    {
        // After one second the loading animation's z angle is already below -80 but Main has not
        // opened. The second run uses a fresh prefs file and waits 2.1 seconds, which is long
        // enough for the scene change.
        string prefs = Play.NewPrefs();
        string output = Play.Run("wait 1", prefs);
        Assert.True(Host.Find("LoadingAni").transform.eulerAngles.z < -80);
        Assert.DoesNotContain("[scene] Main", output);
        output = Play.Run("wait 2.1", prefs = Play.NewPrefs());
        Assert.Matches(@"\[scene\] Loading\n\[audio\] play bgm\n(.|\n)*\[scene\] Main", output);
        GameManager gm = GameManager.Instance;
        // Comparing one tuple checks all five list counts in one assertion, so a failure shows
        // every value together.
        Assert.Equal((12, 30, 4, 3, 3), (gm.nDataList.Count, gm.nDataList[12].Count, gm.sDataList.Count, gm.sDataList[4].Count, gm.storyData[4].Count));
        Assert.Equal("Ring 1", gm.nDataList[1][1].sEng);
        Assert.Equal("English", gm.systemLan);
        // The first launch writes its defaults into the prefs file, so the raw JSON text is
        // searched for both keys set to 1.
        Assert.Contains("\"iCheckError\":1", File.ReadAllText(prefs));
        Assert.Contains("\"iTouchMode\":1", File.ReadAllText(prefs));
    }

    /// <summary>
    /// Session sets CurrentUICulture before the host starts. A Korean culture selects Korean, and
    /// any other culture, here French, falls back to English.
    /// </summary>
    [Theory]
    [InlineData("ko-KR", "Korean")]
    [InlineData("fr-FR", "English")]
    public void Boot_UsesKoreanOrFallsBackToEnglish(string culture, string language)
    {
        Play.Run("wait 2.1", null, culture);
        Assert.Equal(language, GameManager.Instance.systemLan);
    }

    [Fact]
    public void Main_ShowsTheIntroOnTheFirstLaunchOnlyAndEscapeClosesPopupsInOrder()
    {
        // The same prefs path is reused for all four runs, so the intro shown on the first launch
        // is remembered and later runs open Main without it.
        string prefs = Play.NewPrefs();
        string output = Play.Run("wait 2.1; screen", prefs, "ko-KR");
        Assert.Contains("MainSceneController/popIntro/txt1 = 이 세계는", output);
        // The intro and the options are both open, and one Escape closes only the options panel,
        // leaving the intro up.
        output = Play.Run("wait 2.1; call MainSceneController ClickedBtnIntro; call MainSceneController ClickedOptionBtn; key Escape", prefs);
        Assert.True(Host.Find("popIntro").activeSelf);
        Assert.False(Host.Find("PopOption/Panel").activeSelf);
        // With no popup open, the first Escape brings up the quit popup and the second hides it
        // again.
        output = Play.Run("wait 2.1; screen; key Escape; screen; key Escape; screen", prefs);
        Assert.DoesNotContain("popIntro", output);
        Assert.Contains("popEixtObj/BgImg/Text = Do you want to quit the game?", output);
        Assert.False(Host.Find("popEixtObj").activeSelf);
        // Confirming quit prints "[app] quit" as the last line, and the screen command after it
        // adds nothing.
        output = Play.Run("wait 2.1; call MainSceneController BtnClickQuitGame; screen", prefs);
        Assert.EndsWith("[app] quit\n", output);
    }

    [Fact]
    public void HowTo_TurnsSixPagesWithOneDotLitAndStopsAtTheEnds()
    {
        // Moving left from the first page keeps page 0 shown with its dot fully opaque.
        Play.Run("wait 2.1; call MainSceneController ClickedBtnHowTo; call popHowTo PageMoveLeft");
        CanvasHowTo howTo = Play.Get<CanvasHowTo>("popHowTo");
        Assert.True(howTo.pageList[0].activeSelf);
        Assert.Equal(1f, howTo.dotList[0].color.a);
        // Seven right moves over six pages stop on the last page. Its dot is lit, the other dots
        // stay at alpha 0.2, and the texts of pages 5 and 2 are checked.
        Play.Run("wait 2.1; call MainSceneController ClickedBtnHowTo" + string.Concat(System.Linq.Enumerable.Repeat("; call popHowTo PageMoveRight", 7)));
        howTo = Play.Get<CanvasHowTo>("popHowTo");
        Assert.Equal(new[] { false, false, false, false, false, true }, howTo.pageList.ConvertAll(p => p.activeSelf));
        Assert.Equal(new[] { 0.2f, 0.2f, 0.2f, 0.2f, 0.2f, 1f }, howTo.dotList.ConvertAll(d => d.color.a));
        Assert.Equal("On a small map, try using the keypad, zoom mode, and pen.", howTo.pageList[5].transform.Find("Text").GetComponent<Text>().text);
        Assert.Equal("Fill multiple spaces\nSelect the v button and drag the box.", howTo.pageList[2].transform.Find("Text2").GetComponent<Text>().text);
        // After one move right, closing the popup hides both the popup and the page it was
        // showing.
        Play.Run("wait 2.1; call MainSceneController ClickedBtnHowTo; call popHowTo PageMoveRight; call popHowTo ClickedBtnClose");
        Assert.False(Host.Find("popHowTo").activeSelf);
        Assert.False(Host.Find("popHowTo/pageList_2").activeSelf);
    }

    [Fact]
    public void Options_SwitchAtOnceAndSurviveARestart()
    {
        // Each CheckBtn flips its setting from 1 to 2 and takes effect at once, and ButtonX closes
        // the panel.
        string prefs = Play.NewPrefs();
        string output = Play.Run("wait 2.1; call MainSceneController ClickedOptionBtn; call PopOption BtnClick CheckBtn_1; call PopOption BtnClick CheckBtn_2; " +
            "call PopOption BtnClick CheckBtn_3; call PopOption BtnClick CheckBtn_4; call PopOption BtnClick ButtonX", prefs);
        // Effects go off at CheckBtn_2, so the later clicks make no sound.
        Assert.EndsWith("[audio] stop bgm\n[audio] oneshot clipButton\n", output);
        Assert.Equal((2, 2, 2, 2), (PlayerPrefs.GetInt("iBgm"), PlayerPrefs.GetInt("iEffect"), PlayerPrefs.GetInt("iCheckError"), PlayerPrefs.GetInt("iAutoX")));
        Assert.False(Host.Find("PopOption/Panel").activeSelf);
        // After a restart the options reopen silently, and every checkbox shows its Off image.
        output = Play.Run("wait 2.1; call MainSceneController ClickedOptionBtn", prefs);
        Assert.DoesNotContain("[audio]", output);
        for (int i = 1; i <= 4; i++)
            Assert.Equal((false, true), (Host.Find($"CheckBtn_{i}/ImageOn").activeSelf, Host.Find($"CheckBtn_{i}/ImageOff").activeSelf));
        // Turning effects back on before music makes the click sound first and then restarts bgm.
        output = Play.Run("wait 2.1; call MainSceneController ClickedOptionBtn; call PopOption BtnClick CheckBtn_2; call PopOption BtnClick CheckBtn_1", prefs);
        Assert.EndsWith("[audio] oneshot clipButton\n[audio] play bgm\n", output);
    }

    [Fact]
    public void Options_ErrorCheckClearsTheSavedGame()
    {
        // Booted saves a game string after a first launch, and clicking CheckBtn_3 alone leaves
        // sSaveData empty.
        string prefs = Play.Booted(("sSaveData", "1_1_1_2_1_0_x"));
        Play.Run("wait 2.1; call MainSceneController ClickedOptionBtn; call PopOption BtnClick CheckBtn_3", prefs);
        Assert.Equal("", PlayerPrefs.GetString("sSaveData"));
    }
}
