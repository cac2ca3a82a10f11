using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that need no scene: effect ordering and which clues a line's runs satisfy.</summary>
public class RuleTests
{
    [Fact]
    public void Comp_OrdersEffectsByTimeWithNullsLast()
    {
        var list = new List<EffectData> { null, new EffectData { m_fTimeSec = 2 }, new EffectData { m_fTimeSec = 0.5f }, null, new EffectData { m_fTimeSec = 1 } };
        list.Sort(new Comp());
        Assert.Equal(new float?[] { 0.5f, 1, 2, null, null }, list.Select(e => e?.m_fTimeSec));
    }

    /// <summary>A board that is never woken: CheckNumEnd reads no scene.</summary>
    static GameSceneManager Board()
    {
        var go = new GameObject("board");
        go.SetActive(false);
        return go.AddComponent<GameSceneManager>();
    }

    static List<int> Satisfied(int[] clues, int[] runs, int[] starts, int length) =>
        Board().CheckNumEnd(clues.ToList(), runs.ToList(), starts.ToList(), length);

    [Fact]
    public void CheckNumEnd_MatchesARunToAClueOnlyWithRoomForTheOthers()
    {
        Assert.Equal(new[] { 1 }, Satisfied(new[] { 2, 1 }, new[] { 1 }, new[] { 3 }, 5));
        // A run of 1 at the start leaves no room for the clue of 2 before it.
        Assert.Empty(Satisfied(new[] { 2, 1 }, new[] { 1 }, new[] { 0 }, 5));
        // A run of 1 at the end leaves no room for the clue of 1 after clue 0.
        Assert.Equal(new[] { 1 }, Satisfied(new[] { 1, 1 }, new[] { 1 }, new[] { 4 }, 5));
        Assert.Empty(Satisfied(new[] { 3 }, new[] { 2 }, new[] { 0 }, 5));
    }

    [Fact]
    public void CheckNumEnd_UsesEachClueOnce()
    {
        Assert.Equal(new[] { 0, 1 }, Satisfied(new[] { 1, 1 }, new[] { 1, 1 }, new[] { 0, 2 }, 5));
        var clues = new List<int> { 1, 1 };
        Board().CheckNumEnd(clues, new List<int> { 1 }, new List<int> { 0 }, 5);
        Assert.Equal(new[] { 1, 1 }, clues);
    }
}
