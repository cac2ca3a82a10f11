/*
 * Drives the normal-mode screens through scripted sessions and checks set select, the puzzle list,
 * the board, its input modes, undo, hints, pause and the result. Each test boots the game from
 * preference pairs, sends semicolon-separated commands through Play.Session.Do, and asserts on the
 * returned output text, on scene objects found by path and on PlayerPrefs. Open is the shared way
 * into a puzzle. Cell reads one board cell by saving the game and splitting the save string. Tap,
 * Drag and Solve turn board cells into pointer commands for a given cell size.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Normal mode: set select, puzzle list, the board and its play modes, result.</summary>
public class NormalTests
{
    /// <summary>A booted game (guide seen) with the puzzle open.</summary>
    internal static Play.Session Open(int set, int stage, params (string, object)[] prefs)
    {
        // The guide flag is appended after the caller's pairs so that the first-game guide popup,
        // which appears with iHelpPop 0 in the board test below, does not open.
        var s = new Play.Session(Play.Booted(prefs.Append(("iHelpPop", 1)).ToArray()));
        s.Do($"wait 2.1; call MainSceneController NoramlBtnCllick; call Sub11Manager SelectSetBtn Set_{set}; wait 0.1");
        // A set whose first fifteen puzzles are all cleared opens on page 2, as the set-select
        // test shows, so the page is turned only when the list came up on page 1.
        if (stage > 15 && GameManager.Instance.iNowPage == 1) s.Do("call Sub21Manager PageMoveRight; wait 0.3");
        // Stages 1 to 15 sit on list_1 and stages 16 to 30 on list_2. Stage 17 gives
        // list_2/ListOne_2, since (17 - 1) % 15 + 1 = 2, and stage 15 gives list_1/ListOne_15.
        Assert.Contains("[scene] Game", s.Do($"mouse up list_{(stage > 15 ? 2 : 1)}/ListOne_{(stage - 1) % 15 + 1}"));
        return s;
    }

    /// <summary>
    /// Looked up on every use, so after a retry or a reopen this is the board of the current scene.
    /// </summary>
    static GameSceneManager Board => Play.Get<GameSceneManager>("GameSceneManager");

    /// <summary>Cell (row, column) as "iFrame,iXFrame,iAns", read back through the game's save string.</summary>
    internal static string Cell(Play.Session s, int row, int col)
    {
        // Saving first puts the current board into sSaveData, which Cell overwrites as a side
        // effect. Field 6 of the '_'-split string holds the cells, '|'-separated and row-major, so
        // on a 10-column board row 1, column 4 is entry 14. Values seen in these tests are 1,1,0
        // for empty, 2,1,1 for a filled answer cell, 2,1,0 for a filled blank cell, 1,2,0 for X
        // and 3,1,0 for a flagged wrong fill.
        s.Do("call GameSceneManager SavePlayingGame");
        return PlayerPrefs.GetString("sSaveData").Split('_')[6].Split('|')[row * Board.iCol + col];
    }

    /// <summary>
    /// Points at the centre of a cell, with the board's top-left corner at the origin and rows
    /// going down as negative y. Row 0, column 3 at size 45 gives pointer 157 -22, since 45 / 2 is
    /// 22 in integer division.
    /// </summary>
    static string At(int row, int col, int size) => $"pointer {col * size + size / 2} {-(row * size + size / 2)}";

    internal static string Tap(int row, int col, int size) => At(row, col, size) + "; mouse down boardObj; mouse up boardObj";

    /// <summary>
    /// Presses on the first cell, moves the pointer to the second, sends one drag event and
    /// releases there.
    /// </summary>
    internal static string Drag(int row, int col, int row2, int col2, int size) =>
        At(row, col, size) + "; mouse down boardObj; " + At(row2, col2, size) + "; mouse drag boardObj; mouse up boardObj";

    /// <summary>Fills every answer run of the open puzzle, row by row.</summary>
    internal static string Solve(int size)
    {
        // The answer map holds 1 for each cell to fill. map.Count bounds both loops, so the puzzle
        // is taken as square.
        List<List<int>> map = GameManager.Instance.aMapData;
        var commands = new List<string>();
        for (int r = 0; r < map.Count; r++)
            for (int c = 0; c < map.Count; c++)
            {
                // Blank cells, and cells inside a run already begun, are skipped, so each run is
                // visited once, at its first cell.
                if (map[r][c] == 0 || (c > 0 && map[r][c - 1] == 1)) continue;
                int end = c;
                while (end + 1 < map.Count && map[r][end + 1] == 1) end++;
                // A one-cell run gets a tap rather than a drag onto itself.
                commands.Add(end == c ? Tap(r, c, size) : Drag(r, c, r, end, size));
            }
        return string.Join("; ", commands);
    }

    [Fact]
    public void SetSelect_ShowsProgressAndOpensTheFirstPageWithUnclearedPuzzles()
    {
        // Set 1 has three cleared puzzles and set 3 has fifteen, so their labels read 3/30 and
        // 15/30 and the icon fill of set 1 is 3 / 30 = 0.1.
        string fifteen = string.Join("_", Enumerable.Range(1, 15));
        var s = new Play.Session(Play.Booted(("sN_1", "1_2_3"), ("sN_3", fifteen)));
        string screen = s.Do("wait 2.1; call MainSceneController NoramlBtnCllick; screen");
        Assert.Contains("Set_1/Text = 3/30", screen);
        Assert.Contains("Set_3/Text = 15/30", screen);
        Assert.Equal(0.1f, Play.Get<Image>("Set_1/Icon").fillAmount, 3);
        s.Do("call Sub11Manager SelectSetBtn Set_3; wait 0.1");
        // With stages 1 to 15 of set 3 all cleared, its list opens on page 2, with list_1 slid 600
        // to the left.
        Assert.Equal((2, -600f), (GameManager.Instance.iNowPage, Host.Find("list_1").transform.localPosition.x));
        // Escape from the list and the back button both return to set select, and Escape there
        // goes on to the main scene.
        Assert.Contains("[scene] Sub1_1", s.Do("key Escape"));
        s.Do("call Sub11Manager SelectSetBtn Set_1");
        Assert.Equal(1, GameManager.Instance.iNowPage);
        Assert.Contains("[scene] Sub1_1", s.Do("call Sub21Manager BackBtnClicked"));
        Assert.Contains("[scene] Main", s.Do("key Escape"));
    }

    [Fact]
    public void List_ShowsNamesOfClearedPuzzlesSizesOfOthersAndTheSaveMarker()
    {
        // Stages 2 and 17 of set 2 are cleared, and the save belongs to set 2, stage 5, as the
        // markers below show. The Korean locale gives Korean names to cleared puzzles, while
        // uncleared ones show their size.
        var s = new Play.Session(Play.Booted(("sN_2", "2_17"), ("sSaveData", "1_1_2_5_1_0_x")), "ko-KR");
        string screen = s.Do("wait 2.1; call MainSceneController NoramlBtnCllick; call Sub11Manager SelectSetBtn Set_2; screen");
        Assert.Contains("list_1/ListOne_2/TxtSubject = 반지 2", screen);
        Assert.Contains("list_1/ListOne_3/TxtSize = 10x10", screen);
        Assert.Contains("list_2/ListOne_2/TxtSubject = 다이아 17", screen);
        Assert.Contains("list_2/ListOne_7/TxtSize = 20x20", screen);
        Assert.NotNull(Play.Get<Image>("list_1/ListOne_2/Image").sprite);
        Assert.True(Host.Find("list_1/ListOne_5/SaveIcon").activeSelf);
        // Only the saved puzzle's slot shows the marker.
        Assert.Equal(1, Enumerable.Range(1, 15).Count(i => Host.Find($"list_1/ListOne_{i}/SaveIcon").activeSelf));
        // The save of set 2 marks nothing in set 1.
        s.Do("call Sub21Manager BackBtnClicked; call Sub11Manager SelectSetBtn Set_1; wait 0.1");
        Assert.DoesNotContain(Enumerable.Range(1, 15), i => Host.Find($"list_1/ListOne_{i}/SaveIcon").activeSelf);
    }

    [Fact]
    public void List_TurnsPagesByButtonsAndBySwipe()
    {
        var s = new Play.Session(Play.Booted());
        s.Do("wait 2.1; call MainSceneController NoramlBtnCllick; call Sub11Manager SelectSetBtn Set_1; wait 0.1; call Sub21Manager PageMoveRight; wait 0.3");
        // Pages are 600 apart. Turning right moves list_1 from 0 to -600 and list_2 from 600 to 0.
        Assert.Equal((-600f, 0f, 2), (Host.Find("list_1").transform.localPosition.x, Host.Find("list_2").transform.localPosition.x, GameManager.Instance.iNowPage));
        // A 200-unit swipe to the right on page 2 turns back to page 1.
        s.Do("pointer 0 0; drag begin list_2/ListOne_3; pointer 200 0; drag move list_2/ListOne_3; drag end list_2/ListOne_3; wait 0.3");
        Assert.Equal((0f, 600f, 1), (Host.Find("list_1").transform.localPosition.x, Host.Find("list_2").transform.localPosition.x, GameManager.Instance.iNowPage));
        // A swipe to the right on the first page springs back.
        s.Do("pointer 0 0; drag begin list_1/ListOne_3; pointer 200 0; drag move list_1/ListOne_3; drag end list_1/ListOne_3; wait 0.3");
        Assert.Equal((0f, 600f), (Host.Find("list_1").transform.localPosition.x, Host.Find("list_2").transform.localPosition.x));
        // A swipe to the left turns to page 2, whose first slot is stage 16, a puzzle of size 15.
        s.Do("pointer 0 0; drag begin list_1/ListOne_3; pointer -200 0; drag move list_1/ListOne_3; drag end list_1/ListOne_3; wait 0.3");
        Assert.Contains("[scene] Game", s.Do("mouse up list_2/ListOne_1"));
        Assert.Equal((16, 15), (GameManager.Instance.iStage, GameManager.Instance.iPuzzleSize));
    }

    [Fact]
    public void List_AsksForAReviewOnceAfterTenGames()
    {
        string prefs = Play.Booted(("iGameNum", 10));
        var s = new Play.Session(prefs);
        string output = s.Do("wait 2.1; call MainSceneController NoramlBtnCllick; call Sub11Manager SelectSetBtn Set_1; screen");
        // After ten games the review popup appears over the list. While it is up, a tap on a
        // puzzle starts nothing.
        Assert.Contains("goReviewPop/BgImg/Text = If you like this game, \\nrate us on Google Play!", output);
        Assert.DoesNotContain("[scene] Game", s.Do("mouse up list_1/ListOne_1"));
        Assert.Contains("[app] open market://", s.Do("call Sub21Manager BtnClickReviewYes"));
        Assert.DoesNotContain("goReviewPop", Play.Run("wait 2.1; call MainSceneController NoramlBtnCllick; call Sub11Manager SelectSetBtn Set_1; screen", prefs));
    }

    [Fact]
    public void Board_CutsThePuzzleWithCluesLivesGridLinesAndTheGuideOnTheFirstGame()
    {
        // With iHelpPop 0 the guide opens on the first game, and the flag is then set to 1.
        var s = new Play.Session(Play.Booted(("iHelpPop", 0)));
        string screen = s.Do("wait 2.1; call MainSceneController NoramlBtnCllick; call Sub11Manager SelectSetBtn Set_1; mouse up list_1/ListOne_2; screen");
        Assert.Contains("goHelpPop/pageList_1/Text1 = 'Picross' is a game", screen);
        // These are the first four row clues of set 1, stage 2. A line with two runs shows both
        // numbers separated by a space.
        Assert.Equal(new[] { "4", "8", "8", "3 3" }, ClueTexts(Board.leftNum).Take(4));
        Assert.Equal(5, Host.Find("goLife").transform.childCount);
        Transform lines = Host.Find("goLineBg").transform;
        Assert.Equal(22, lines.childCount);
        Assert.Equal(140f, lines.GetChild(5).GetComponent<LineRenderer>().GetPosition(0).y);
        Assert.Equal(0f, lines.GetChild(6).GetComponent<LineRenderer>().GetPosition(0).y);
        // The puzzle colour is stored as 0-255 components scaled to the range 0 to 1.
        Assert.Equal(new Color(220 / 255f, 40 / 255f, 40 / 255f), GameManager.Instance.aMapColor[0][3]);
        // Cell (0, 0) is blank in the answer and (0, 3) is an answer cell, and both start empty.
        Assert.Equal("1,1,0", Cell(s, 0, 0));
        Assert.Equal("1,1,1", Cell(s, 0, 3));
        Assert.Equal(1, PlayerPrefs.GetInt("iHelpPop"));
    }

    [Fact]
    public void Board_MarksEveryCellOfAnEmptyLineWithX()
    {
        var s = Open(1, 1);
        // ClickedBtnRestart rebuilds the board from aMapData, so the blanked row 0 comes back with
        // its clue at 0 and every cell marked X, while row 1 is left alone.
        for (int c = 0; c < 10; c++) GameManager.Instance.aMapData[0][c] = 0;
        s.Do("call GameSceneManager ClickedBtnRestart");
        Assert.Equal("1,2,0", Cell(s, 0, 4));
        Assert.StartsWith("1,1,", Cell(s, 1, 4));
        Assert.EndsWith(">0</color>", Board.listLeftNum[0].transform.Find("NumText").GetComponent<Text>().text);
    }

    [Fact]
    public void Touch_FillsARunGreysTheClueAndAutoMarksTheRest()
    {
        var s = Open(1, 2);
        // Row 0's single run of 4 covers columns 3 to 6. Filling it in one drag satisfies the
        // clue, which turns grey with its background at alpha 0.2, and the rest of the row gets X,
        // as column 0 shows.
        s.Do(Drag(0, 3, 0, 6, 45));
        Assert.Equal(new[] { "2,1,1", "2,1,1" }, new[] { Cell(s, 0, 3), Cell(s, 0, 6) });
        Assert.Equal("1,2,0", Cell(s, 0, 0));
        Assert.Equal("<color=#666941>4</color>", Board.listLeftNum[0].transform.Find("NumText").GetComponent<Text>().text);
        Assert.Equal(0.2f, Board.listLeftNum[0].GetComponent<Image>().color.a, 3);
        // A drag that leaves the board, on the left or the right, changes nothing; X mode marks one cell.
        s.Do(At(1, 2, 45) + "; mouse down boardObj; pointer -100 -60; mouse drag boardObj; mouse up boardObj");
        s.Do(At(1, 2, 45) + "; mouse down boardObj; pointer 600 -60; mouse drag boardObj; mouse up boardObj");
        // Both drags start on answer cell (1, 2) and leave it empty, and the far cell (1, 9) is
        // untouched too.
        Assert.Equal(("1,1,1", "1,1,0"), (Cell(s, 1, 2), Cell(s, 1, 9)));
        s.Do("mouse down Btn_X; " + Tap(1, 0, 45));
        Assert.Equal("1,2,0", Cell(s, 1, 0));
        // An X on a blank cell adds nothing to the count of wrong fills.
        Assert.Equal(0, Board.iWNum);
    }

    [Fact]
    public void Touch_WithoutAutoXLeavesTheRestOfASatisfiedLine()
    {
        // iAutoX 2 turns the automatic X off, so column 0 stays empty after the same drag.
        var s = Open(1, 2, ("iAutoX", 2));
        s.Do(Drag(0, 3, 0, 6, 45));
        Assert.Equal("1,1,0", Cell(s, 0, 0));
    }

    [Fact]
    public void Lives_AWrongFillCostsALifeAndTheLastOneEndsTheGame()
    {
        var s = Open(1, 2);
        // The drag starts on blank cell (0, 0). That cell is flagged wrong and the drag stops
        // there, leaving (0, 1) and answer cell (0, 3) untouched. The first life lost dims the
        // last icon, child 4, to 0.2.
        string output = s.Do(Drag(0, 0, 0, 4, 45));
        Assert.Contains("[audio] oneshot clipWrong", output);
        Assert.Equal(("3,1,0", "1,1,0", "1,1,1"), (Cell(s, 0, 0), Cell(s, 0, 1), Cell(s, 0, 3)));
        Assert.Equal(0.2f, Host.Find("goLife").transform.GetChild(4).GetComponent<Image>().color.a);
        Assert.Equal(1f, Host.Find("goLife").transform.GetChild(3).GetComponent<Image>().color.a);
        // Columns 1, 2 and 7 lie outside the run of 4, so these taps cost three more lives, four
        // in all, and play goes on. The fifth wrong fill, at column 8, ends the game with no clear
        // recorded.
        output = s.Do(Tap(0, 1, 45) + "; " + Tap(0, 2, 45) + "; " + Tap(0, 7, 45));
        Assert.DoesNotContain("[scene] GameEnd", output);
        output = s.Do(Tap(0, 8, 45) + "; screen");
        Assert.Contains("[audio] oneshot clipGameFail", output);
        Assert.Contains("[scene] GameEnd", output);
        Assert.True(Host.Find("objFail").activeSelf);
        Assert.False(Host.Find("objSuc").activeSelf);
        Assert.Equal("", PlayerPrefs.GetString("sN_1"));
    }

    [Fact]
    public void Lives_FillingEveryAnswerCellWinsAndRecordsTheClear()
    {
        // The clear appends stage 2 to the existing list, giving 7_2, and the game count rises
        // from 0 to 1.
        var s = Open(1, 2, ("sN_1", "7"));
        string output = s.Do(Solve(45) + "; screen");
        Assert.Contains("[scene] GameEnd", output);
        Assert.Contains("[audio] oneshot clipGameSuccess", output);
        Assert.Contains("[ads] hide banner\n[ads] show interstitial", output);
        Assert.Contains("objSuc/Subject = Ring 2", output);
        Assert.Equal(("7_2", 1), (PlayerPrefs.GetString("sN_1"), PlayerPrefs.GetInt("iGameNum")));
        Assert.Equal(10f, Play.Get<Image>("objSuc/DotImg").sprite.rect.width);
        Assert.True(Play.Get<ParticleSystem>("partiEnding").isPlaying);
        // Retry reopens the same puzzle. Clearing it again leaves 7_2 unchanged while the game
        // count goes to 2, and Escape from the result returns to the list.
        Assert.Contains("[scene] Game", s.Do("call GameEndController BtnClickRetry"));
        Assert.Contains("[scene] Sub2_1", s.Do(Solve(45) + "; key Escape"));
        Assert.Equal(("7_2", 2), (PlayerPrefs.GetString("sN_1"), PlayerPrefs.GetInt("iGameNum")));
    }

    [Fact]
    public void Undo_EveryChangeUndoesAndRedoesAndAWrongFillBlocksTheWin()
    {
        // iCheckError 2 hides the lives. The tap on blank cell (1, 0) then fills it as an ordinary
        // 2,1,0 and counts one wrong fill in iWNum instead of being flagged.
        var s = Open(1, 2, ("iCheckError", 2));
        Assert.False(Host.Find("goLife").activeSelf);
        s.Do(Drag(0, 3, 0, 6, 45) + "; " + Tap(1, 0, 45));
        Assert.Equal(("2,1,1", "2,1,0", 1), (Cell(s, 0, 3), Cell(s, 1, 0), Board.iWNum));
        s.Do("call GameSceneManager BtnClickUndo");
        Assert.Equal(("2,1,1", "1,1,0", 0), (Cell(s, 0, 3), Cell(s, 1, 0), Board.iWNum));
        // The two further undos take back the drag, including its automatic X at (0, 0), and three
        // redos bring back all of it.
        s.Do("call GameSceneManager BtnClickUndo; call GameSceneManager BtnClickUndo");
        Assert.Equal(("1,1,1", "1,1,0"), (Cell(s, 0, 3), Cell(s, 0, 0)));
        s.Do("call GameSceneManager BtnClickRedo; call GameSceneManager BtnClickRedo; call GameSceneManager BtnClickRedo");
        Assert.Equal(("2,1,1", "2,1,0", 1), (Cell(s, 0, 3), Cell(s, 1, 0), Board.iWNum));
        // Over a run that is all filled, a drag clears it; so play the answer on a fresh board.
        s.Do("call GameSceneManager ClickedBtnRestart; " + Tap(1, 0, 45));
        Assert.DoesNotContain("[scene] GameEnd", s.Do(Solve(45)));
        // With every answer cell filled, the wrong fill at (1, 0) still holds off the end. A
        // second tap empties it, and the game is won.
        Assert.Contains("[scene] GameEnd", s.Do(Tap(1, 0, 45) + "; wait 0.1"));
        Assert.True(Host.Find("objSuc").activeSelf);
    }

    [Fact]
    public void Undo_KeepsTwentySteps()
    {
        var s = Open(1, 2, ("iCheckError", 2));
        // In X mode, 25 taps mark rows 4 to 6: i = 0 to 9 is row 4, 10 to 19 is row 5, and 20 to
        // 24 is row 6, columns 0 to 4. Only the last 20 marks can be undone, so after 25 undos the
        // first five stay, which leaves an X at (4, 4) and none at (4, 5).
        s.Do("mouse down Btn_X; " + string.Join("; ", Enumerable.Range(0, 25).Select(i => Tap(4 + i / 10, i % 10, 45))));
        s.Do(string.Concat(Enumerable.Repeat("call GameSceneManager BtnClickUndo; ", 25)));
        Assert.Equal(("1,2,0", "1,1,0"), (Cell(s, 4, 4), Cell(s, 4, 5)));
    }

    [Fact]
    public void Keypad_TheHandSwitchesModesArrowsWrapAndRepeatAndVHeldFills()
    {
        var s = Open(1, 2);
        s.Do("call GameSceneManager BtnHandClick");
        Assert.Equal((false, 0, true), (Board.bTouch, PlayerPrefs.GetInt("iTouchMode"), Host.Find("goPad").activeSelf));
        s.Do("touch began Btn_L; touch ended Btn_L; touch began Btn_U; touch ended Btn_U");
        // Cursor coordinates are 1-based, as the tap on cell (5, 5) below shows by putting it at
        // (6, 6). One step left and one up end at (10, 10), the far edge of this 10-cell board.
        Assert.Equal((10, 10), (Board.iMoveX, Board.iMoveY));
        // Holding R for 0.4 s carries the cursor from 10 past the edge to 3, so a held arrow
        // repeats its step.
        s.Do("touch began Btn_R; wait 0.4; touch ended Btn_R; wait 0.5");
        Assert.Equal(3, Board.iMoveX);
        // D wraps y from 10 to 1 (row 0) and R takes x to 4 (column 3). Pressing V fills that
        // cell, and each R while V is held fills the cell moved to, so columns 3 to 5 of row 0 end
        // up filled.
        s.Do("touch began Btn_D; touch ended Btn_D; touch began Btn_R; touch ended Btn_R; touch began Btn_V; touch began Btn_R; touch ended Btn_R; touch began Btn_R; touch ended Btn_R; touch ended Btn_V");
        Assert.Equal(("2,1,1", "2,1,1", "2,1,1"), (Cell(s, 0, 3), Cell(s, 0, 4), Cell(s, 0, 5)));
        // A tap on the board only moves the cursor.
        s.Do(Tap(5, 5, 45));
        Assert.Equal(("1,1,0", 6, 6), (Cell(s, 5, 5), Board.iMoveX, Board.iMoveY));
        // The keypad mode carries over to the next puzzle opened from the list.
        s.Do("call GameSceneManager ClickedBtnList; mouse up list_1/ListOne_2");
        Assert.False(Board.bTouch);
    }

    [Fact]
    public void Pen_SelectsAStraightRunFromTheMarkHandleAndTheMoveHandleOnlyMoves()
    {
        var s = Open(1, 12);
        // Stage 12 is drawn with 30-unit cells. The pen tap on (7, 0) puts the handles at that
        // cell's centre: 0 * 30 + 15 = 15 and -(7 * 30 + 15) = -225. Dragging the move handle to x
        // 75, column 2's centre, moves the cursor to 1-based 3 and fills nothing.
        s.Do("call GameSceneManager BtnPenClick; " + Tap(7, 0, 30));
        Assert.True(Host.Find("goDragPen").activeSelf);
        Assert.Equal((15f, -225f), (Host.Find("goDragPen").transform.localPosition.x, Host.Find("goDragPen").transform.localPosition.y));
        s.Do("pointer 15 -225; mouse down Pen_M; drag begin Pen_M; pointer 75 -225; drag move Pen_M; mouse up Pen_M");
        Assert.Equal(("1,1,1", 3), (Cell(s, 7, 2), Board.iMoveX));
        // The mark handle dragged from column 2 back to column 0 fills columns 0 to 2, and column
        // 3 stays empty.
        s.Do("pointer 75 -225; mouse down Pen_V; drag begin Pen_V; pointer 15 -225; drag move Pen_V; mouse up Pen_V");
        Assert.Equal(new[] { "2,1,1", "2,1,1", "2,1,1", "1,1,1" }, Enumerable.Range(0, 4).Select(c => Cell(s, 7, c)));
        // Taken far past the right edge, the mark handle only moves the cursor.
        s.Do("pointer 15 -225; mouse down Pen_V; drag begin Pen_V; pointer 700 -225; drag move Pen_V; drag move Pen_V; mouse up Pen_V");
        Assert.Equal(("1,1,1", "1,1,0"), (Cell(s, 7, 4), Cell(s, 7, 5)));
        Assert.Equal(1, PlayerPrefs.GetInt("iPenMode"));
    }

    [Fact]
    public void Zoom_ShowsATenCellWindowThatArrowsMoveByFiveClamped()
    {
        var s = Open(1, 25);
        s.Do("call GameSceneManager BtnClickZoom");
        Assert.Equal((true, 45, 1), (Board.bZoomIn, Board.iCellSize, PlayerPrefs.GetInt("iZoomIn")));
        s.Do("mouse up Btn_R; mouse up Btn_R; mouse up Btn_R; mouse up Btn_D");
        // The third R press is clamped, so iZoomX stops at 2, and one D gives iZoomY 1. The
        // picture shifts by iZoomX * 5 * iCellSize = 2 * 5 * 45 = 450.
        Assert.Equal((2, 1), (Board.iZoomX, Board.iZoomY));
        Assert.Equal(-450f, Host.Find("dotImg").transform.localPosition.x);
        // Window cell (1, 3) is board cell (6, 13) on the cross.
        s.Do(Tap(1, 3, 45));
        Assert.Equal(("2,1,1", "1,1,0"), (Cell(s, 6, 13), Cell(s, 1, 3)));
        s.Do("call GameSceneManager BtnClickZoom");
        Assert.Equal((false, 22), (Board.bZoomIn, Board.iCellSize));
    }

    [Fact]
    public void Hints_FillTwoFourOrSixCellsAtMostThreeTimesAndTheAnimationParks()
    {
        Play.Session s = null;
        // Stages 12, 22 and 2 fill 4, 6 and 2 cells per hint, and one use leaves 2 of the 3 hints.
        // The hint animation starts away from -600 and is parked back there 0.6 s later.
        foreach ((int stage, int per) in new[] { (12, 4), (22, 6), (2, 2) })
        {
            s = Open(1, stage);
            s.Do("call GameSceneManager BtnClickHint");
            Assert.Equal((per, "2"), (Board.iRcount, Play.Get<Text>("goHint/HintNum").text));
            Assert.NotEqual(-600f, Host.Find("hintAni_1").transform.localPosition.x);
            s.Do("wait 0.6");
            Assert.Equal(-600f, Host.Find("hintAni_1").transform.localPosition.x);
        }
        // The stage 2 session from the last pass has already used one hint. Of three more clicks
        // only two are granted, so iUseHint stops at 3 and iRcount at 3 * 2 = 6.
        s.Do("call GameSceneManager BtnClickHint; call GameSceneManager BtnClickHint; call GameSceneManager BtnClickHint");
        Assert.Equal((6, 3, "0"), (Board.iRcount, Board.iUseHint, Play.Get<Text>("goHint/HintNum").text));
    }

    [Fact]
    public void Pause_ResumeRestartListAndSaveThenReopenRestores()
    {
        var s = Open(1, 2);
        // While the pause popup is up, a tap on the board does nothing. Exit closes the popup, and
        // restart then clears the fill, the wrong cell and the hint use.
        s.Do("key Escape");
        Assert.True(Host.Find("goPausePop").activeSelf);
        s.Do(Tap(0, 3, 45));
        Assert.Equal("1,1,1", Cell(s, 0, 3));
        s.Do("call GameSceneManager ClickedBtnExit; " + Tap(0, 3, 45) + "; " + Tap(0, 0, 45) + "; call GameSceneManager BtnClickHint");
        s.Do("call GameSceneManager ClickedBtnRestart");
        Assert.Equal(("1,1,1", "1,1,0", 0), (Cell(s, 0, 3), Cell(s, 0, 0), Board.iUseHint));
        s.Do(Tap(0, 3, 45) + "; " + Tap(0, 0, 45) + "; call GameSceneManager BtnClickHint; key Escape");
        // Save-and-list stores the game and returns to the list with the save marker. Reopening
        // restores the cells, the hint use, the one wrong fill and its dimmed life.
        Assert.Contains("[scene] Sub2_1", s.Do("call GameSceneManager ClickedBtnSaveList; wait 0.1"));
        Assert.True(Host.Find("list_1/ListOne_2/SaveIcon").activeSelf);
        s.Do("mouse up list_1/ListOne_2");
        Assert.Equal(("2,1,1", "3,1,0", 1, 1), (Cell(s, 0, 3), Cell(s, 0, 0), Board.iUseHint, Board.iWNum));
        Assert.Equal(0.2f, Host.Find("goLife").transform.GetChild(4).GetComponent<Image>().color.a);
        // Leaving for the list without saving clears sSaveData, so the next opening starts blank.
        s.Do("key Escape; call GameSceneManager ClickedBtnList");
        Assert.Equal("", PlayerPrefs.GetString("sSaveData"));
        s.Do("mouse up list_1/ListOne_2");
        Assert.Equal("1,1,1", Cell(s, 0, 3));
    }

    [Fact]
    public void CameraRig_FacesItsTargetAfterAFrame()
    {
        var s = Open(1, 2);
        // Solving reaches the result scene, and the wait gives the camera rig a frame to turn
        // toward its target.
        s.Do(Solve(45) + "; wait 0.1");
        Vector3 angles = Host.Find("CameraTarget").transform.eulerAngles;
        // The rig at (0, 5, -10) looks at the origin: down by atan(5/10), straight ahead.
        Assert.Equal(26.565, angles.x, tolerance: 0.01);
        Assert.Equal(0, angles.y, tolerance: 0.01);
    }

    /// <summary>The clue numbers of each line, without their colour tags.</summary>
    static IEnumerable<string> ClueTexts(GameObject numbers) =>
        Enumerable.Range(0, numbers.transform.childCount).Select(i => numbers.transform.GetChild(i).Find("NumText").GetComponent<Text>().text)
            .Select(t => System.Text.RegularExpressions.Regex.Replace(t, "<[^>]*>", ""));
}
