using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

public class HighscoreTests
{
    private static int Score(int slot) { return PlayerPrefs.GetInt(slot + "level_1"); }
    private static float Time(int slot) { return PlayerPrefs.GetFloat(slot + "level_1time"); }

    [Fact]
    public void LevelCompleteKeepsTheTenBestFirstAndMovesTheGoldByTheNewBest()
    {
        using var game = Game.AtLevel(1);
        for (int slot = 1; slot <= 10; slot++)
        {
            PlayerPrefs.SetInt(slot + "level_1", 100 - slot * 5);
            PlayerPrefs.SetFloat(slot + "level_1time", 10f);
        }
        PlayerPrefsHandler.SetOverallGold(95);

        // Equal score, lower time: ranks before the old 90; the last slot falls out.
        UIAccess.instance.points = 90;
        UIAccess.instance.timeCurrent = 5f;
        GamePlayManager.instance.SetGameState(GameState.LevelComplete);
        Assert.Equal(new[] { 95, 90, 90, 85, 80, 75, 70, 65, 60, 55 }, new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }.Select(Score));
        Assert.Equal(5f, Time(2));
        Assert.Equal(10f, Time(3));
        Assert.Equal(95, PlayerPrefsHandler.GetOverallGold());

        // A new best: first slot, and the overall gold swaps the old best for it.
        UIAccess.instance.points = 120;
        GamePlayManager.instance.SetGameState(GameState.LevelComplete);
        Assert.Equal(120, Score(1));
        Assert.Equal(95, Score(2));
        Assert.Equal(60, Score(10));
        Assert.Equal(120, PlayerPrefsHandler.GetOverallGold());
    }
}
