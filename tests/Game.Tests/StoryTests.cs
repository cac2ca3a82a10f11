/*
 * Tests story mode: chapter selection, the stage pages, the book, and how a win is recorded.
 * OpenChapter boots with the given prefs, enters story mode and opens a chapter, and each test
 * goes on typing into that same session so state carries through. TapSection turns a map section
 * into pointer coordinates before calling ClickedImage on the centre slot. Results are read
 * through Pages, Host.Find and PlayerPrefs. The win theory plays a section with NormalTests.Solve
 * and then checks the story progress that was saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Story mode: chapters, stage pages, the book and story progress.</summary>
public class StoryTests
{
    /// <summary>
    /// iHelpPop is added to every caller's keys, and the short waits let each scene change finish
    /// before the next command.
    /// </summary>
    static Play.Session OpenChapter(int chapter, params (string, object)[] prefs)
    {
        var s = new Play.Session(Play.Booted(prefs.Append(("iHelpPop", 1)).ToArray()));
        s.Do($"wait 2.1; call MainSceneController StoryBtnCllick; wait 0.1; call Sub12Manager SelectSetBtn Chap_{chapter}; wait 0.1");
        return s;
    }

    /// <summary>Puts the pointer on section (row, col) of the map in the centre slot and taps it.</summary>
    static string TapSection(int row, int col, int block, int split) =>
        $"pointer {col * block + block / 2 - block * split / 2} {50 + block * split / 2 - row * block - block / 2}; call list_2 ClickedImage";

    /// <summary>
    /// Looked up on every read, so it always reflects the Sub22Manager of the current scene.
    /// </summary>
    static Sub22Manager Pages => Play.Get<Sub22Manager>("Sub22Manager");

    [Fact]
    public void Chapters_ShowTitlesAndProgressDimTheLockedAndOpenAtTheStageReached()
    {
        // Chapter 1 is finished, and chapter 2 has reached stage 2, shown as 1/3 with a third of
        // its bar filled. Chapter 3 is dimmed to alpha 0.3 against 0.8.
        var s = new Play.Session(Play.Booted(("iStoryEnd", 1), ("iStoryStage", 2)));
        string screen = s.Do("wait 2.1; call MainSceneController StoryBtnCllick; screen");
        Assert.Contains("Chap_1/Subject = The Chosen Princess", screen);
        Assert.Contains("Chap_1/LeftNum = 3/3", screen);
        Assert.Contains("Chap_2/LeftNum = 1/3", screen);
        Assert.Contains("Chap_3/LeftNum = 0/3", screen);
        Assert.Equal((0.8f, 0.3f), (Play.Get<Text>("Chap_2/Subject").color.a, Play.Get<Text>("Chap_3/Subject").color.a));
        Assert.Equal(1 / 3f, Play.Get<Image>("Chap_2/ChapBg2").fillAmount, 3);
        // Chapter 3 is locked, so selecting it raises an alert instead of changing scene, and
        // Escape hides that alert.
        Assert.Contains("alertPop/BgImg/Text = Please proceed to\\nthe previous CHAPTER first.", s.Do("call Sub12Manager SelectSetBtn Chap_3; screen"));
        s.Do("key Escape");
        Assert.False(Host.Find("alertPop").activeSelf);
        // Chapter 2 opens on page 2, the stage it has reached.
        Assert.Contains("[scene] Sub2_2", s.Do("call Sub12Manager SelectSetBtn Chap_2; wait 0.1"));
        Assert.Equal((2, "2/3"), (Pages.iPage, Play.Get<Text>("Sub22Manager/goMain/txtPage").text));
    }

    [Fact]
    public void Pages_OpenClearedSectionsOfTheCurrentStageWholeEarlierOnesAndLockLaterOnes()
    {
        // Stage 2 with section 8 cleared: page 2 is open with grid lines, page 1 shows its whole
        // map, and page 3 stays locked.
        var s = OpenChapter(1, ("iStoryStage", 2), ("sStoryClear", "1_8"), ("sSaveData", "1_2_1_2_9_0_x"));
        Assert.Equal((false, true), (Host.Find("list_2/bgLock").activeSelf, Host.Find("list_2/imgLine").activeSelf));
        Texture2D map = Play.Get<Image>("list_2/imgMap").sprite.texture;
        // Section 8 (row 1, column 1) keeps its picture; section 2 is blanked.
        Assert.Contains(map.GetPixels(10, 60 - 20, 10, 10), c => c.a > 0);
        Assert.DoesNotContain(map.GetPixels(10, 60 - 10, 10, 10), c => c.a > 0);
        Transform save = Host.Find("list_2/saveIcon").transform;
        Assert.True(save.gameObject.activeSelf);
        Assert.Equal((-33.5f, 79f), (save.localPosition.x, save.localPosition.y));
        Assert.Equal((true, false), (Host.Find("list_1/imgMap").activeSelf, Host.Find("list_1/imgLine").activeSelf));
        Assert.True(Host.Find("list_3/bgLock").activeSelf);
        // Tapping the lock of a later stage raises the stage alert.
        Assert.Contains("alertPop/BgImg/Text = Please proceed to\\nthe previous STAGE first.", s.Do("call list_3 BgLockClick; screen"));
        // A save from stage 2 of another chapter marks nothing here.
        OpenChapter(1, ("iStoryStage", 2), ("sSaveData", "1_2_2_2_9_0_x"));
        Assert.False(Host.Find("list_2/saveIcon").activeSelf);
    }

    [Fact]
    public void Pages_TurnByButtonsAndBySwipe()
    {
        // iGameNum 10 brings up the review popup on opening, and declining it stores iReviewPop as
        // 1.
        var s = OpenChapter(1, ("iStoryStage", 2), ("iGameNum", 10));
        Assert.True(Host.Find("goReviewPop").activeSelf);
        s.Do("call Sub22Manager BtnClickReviewNo; call Sub22Manager PageMoveRight; wait 0.3");
        Assert.Equal(1, PlayerPrefs.GetInt("iReviewPop"));
        // Page 3 is the last page, so the right button is disabled, and the middle slot is centred
        // at x 0 after the move.
        Assert.Equal((3, "3/3", false), (Pages.iPage, Play.Get<Text>("goMain/txtPage").text, Pages.btnRight.interactable));
        Assert.Equal(0f, Pages.list[1].transform.localPosition.x);
        // A 300-unit drag to the right turns back one page, to page 2.
        s.Do("pointer 0 0; drag begin list_3; pointer 300 0; drag move list_3; drag end list_3; wait 0.3");
        Assert.Equal((2, true), (Pages.iPage, Pages.btnRight.interactable));
        s.Do("call Sub22Manager PageMoveLeft; wait 0.3; call Sub22Manager PageMoveLeft; wait 0.3");
        // Two moves left stop at page 1 and disable the left button.
        Assert.Equal((1, false), (Pages.iPage, Pages.btnLeft.interactable));
    }

    [Fact]
    public void Pages_ATapOnASectionOfAnOpenStageOpensItsGameAndNotOnALaterStage()
    {
        var s = OpenChapter(1, ("iStoryStage", 2));
        // TapSection always targets list_2, so Replace redirects the tap to page 3. That page lies
        // beyond stage 2, so no Game scene opens.
        Assert.DoesNotContain("[scene] Game", s.Do("call Sub22Manager PageMoveRight; wait 0.3; " + TapSection(0, 0, 67, 6).Replace("list_2", "list_3")));
        s.Do("call Sub22Manager PageMoveLeft; wait 0.3");
        // TapSection(1, 1, 67, 6) puts the pointer at x = 67 + 33 - 201 = -101 and y = 50 + 201 -
        // 67 - 33 = 151. That is row 1, column 1 of a 6-wide grid, which is section 1 * 6 + 1 + 1
        // = 8.
        Assert.Contains("[scene] Game", s.Do(TapSection(1, 1, 67, 6) + "; wait 0.1"));
        Assert.Equal((2, 8, 10, 6), (GameManager.Instance.iStage, GameManager.Instance.iSection, GameManager.Instance.iPuzzleSize, GameManager.Instance.iSplit));
        // Section 8 is the cross: filled where |r - c| <= 1 or |r + c - 9| <= 1.
        Assert.True(Enumerable.Range(0, 100).All(i => GameManager.Instance.aMapData[i / 10][i % 10] == (System.Math.Abs(i / 10 - i % 10) <= 1 || System.Math.Abs(i / 10 + i % 10 - 9) <= 1 ? 1 : 0)));
        // Tapping cell (0, 0) with block 45 fills it, which turns pixel (0, 9) of the dot image
        // black.
        s.Do(NormalTests.Tap(0, 0, 45));
        Assert.Equal(Color.black, Play.Get<Image>("dotImg").sprite.texture.GetPixel(0, 9));
    }

    [Fact]
    public void Book_ShowsTheStoriesOfStagesReachedAndLocksTheRest()
    {
        // With stage 2 reached, the book opens on page 2 and hides goMain. The left slot holds
        // stage 1's story, while the centre slot is blank and locked.
        var s = OpenChapter(1, ("iStoryStage", 2));
        string screen = s.Do("call Sub22Manager StoryBtnClick; screen");
        Assert.False(Host.Find("goMain").activeSelf);
        Assert.Contains("popBook/txtChap = CHAPTER 1", screen);
        Assert.Contains("popBook/txtPage = 2/3", screen);
        Assert.Contains("popBook/list_1/txtSubject = The Gate 1-1", screen);
        Assert.Contains("popBook/list_1/txtStory = Story 1 of chapter 1.", screen);
        Assert.Contains("popBook/list_2/txtSubject = \n", screen);
        Assert.True(Host.Find("popBook/list_2/bgLock").activeSelf);
        s.Do("call popBook PageMoveLeft; wait 0.3");
        Assert.Equal("1/3", Play.Get<Text>("popBook/txtPage").text);
        // CloseBtn hides the book and brings goMain back.
        s.Do("call popBook CloseBtn");
        Assert.Equal((false, true), (Host.Find("popBook").activeSelf, Host.Find("goMain").activeSelf));
    }

    [Theory]
    [InlineData(1, "1_3", 0, 1, "1_3_9")]
    [InlineData(1, "", 0, 2, "")]
    [InlineData(3, "", 1, 1, "")]
    public void Win_RecordsTheSectionThenTheStageThenTheChapter(int stage, string before, int end, int stageAfter, string clearAfter)
    {
        // Stage 2 is split 6 per side and the others 5, so a full clear is every section from 1 to
        // split squared except 9, the one to be won. For split 5 that is 24 numbers.
        int split = stage == 2 ? 6 : 5;
        string cleared = before == "" ? string.Join("_", Enumerable.Range(1, split * split).Where(n => n != 9)) : before;
        var s = OpenChapter(1, ("iStoryStage", stage), ("sStoryClear", cleared));
        // TapSection(1, 3, 80, 5) gives pointer (80, 130), row 1 column 3 of a 5-wide grid, which
        // is section 1 * 5 + 3 + 1 = 9.
        s.Do(TapSection(1, 3, 80, 5) + "; wait 0.1");
        Assert.Equal(9, GameManager.Instance.iSection);
        string screen = s.Do(NormalTests.Solve(45) + "; screen");
        // The zero-based row 1 and column 3 appear one-based as [2, 4].
        Assert.Contains($"objSuc/Subject = Stage {stage} - [2, 4]", screen);
        // Row one only appends 9 to the cleared list. In row two the stage's last section moves
        // iStoryStage to 2 and empties the list. In row three the last stage also sets iStoryEnd
        // to 1 and resets the stage to 1.
        Assert.Equal((end, stageAfter, clearAfter), (PlayerPrefs.GetInt("iStoryEnd"), PlayerPrefs.GetInt("iStoryStage"), PlayerPrefs.GetString("sStoryClear")));
        // BtnClickList returns from the game to the stage pages.
        Assert.Contains("[scene] Sub2_2", s.Do("call GameEndController BtnClickList"));
    }
}
