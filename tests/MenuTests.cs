/*
 * Tests the menu scene: the name prompt, settings, tutorial, level select, shop, and the Facebook
 * and Quit buttons. Each test starts a fresh Game, mostly through Named. Restart checks what
 * survives a second start on the same prefs file. Stars and gold are set through
 * PlayerPrefsHandler, then the screen is reopened or the player restarted before its labels are
 * read.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Answers the name prompt a fresh start shows, so a test begins at the main menu.
    /// </summary>
    private static Game Named()
    {
        var game = new Game();
        game.Do("type Name Tester", "click Ok");
        return game;
    }

    [Fact]
    public void NamePromptSavesTheNameAndIsNotShownAgain()
    {
        using var game = new Game();
        // A fresh start shows the name prompt over the main menu's Play and Facebook buttons.
        string screen = game.Show();
        Assert.Contains("== NameManager ==", screen);
        Assert.Contains("[Play]", screen);
        Assert.Contains("[Facebook]", screen);

        game.Do("type Name Ada", "click Ok");
        Assert.DoesNotContain("NameManager", game.Show());
        // Ok stores the name and closes the prompt; after Restart, the stored name keeps it
        // hidden.
        Assert.Equal("Ada", PlayerPrefs.GetString("name"));

        game.Restart();
        Assert.DoesNotContain("NameManager", game.Show());
    }

    [Fact]
    public void SettingsShowSaveKeepCancelAndReset()
    {
        using var game = Named();
        game.Do("click Settings");
        // Settings opens with the stored name filled in and pauses at time scale 0.
        Assert.Contains("Name: [input \"Tester\"]", game.Show());
        Assert.Equal(0f, Time.timeScale);

        game.Do("type Name Bob", "slide Music 40");
        // The music label follows the slider before Save.
        Assert.Contains("MusicText: \"Music 40%\"", game.Show());
        game.Do("click Save");
        Assert.Equal("Bob", PlayerPrefs.GetString("name"));
        // Save stores the new name and closes the panel.
        Assert.DoesNotContain("== Settings ==", game.Show());

        // An empty field keeps the stored name.
        game.Do("click Settings", "type Name ", "click Save");
        Assert.Equal("Bob", PlayerPrefs.GetString("name"));

        game.Do("click Settings", "click Cancel");
        Assert.DoesNotContain("== Settings ==", game.Show());
        // Cancel closes the panel and time runs again.
        Assert.Equal(1f, Time.timeScale);

        PlayerPrefsHandler.SetOverallGold(40);
        game.Do("click Settings", "click Reset");
        // Reset clears the gold to 0 and the name to empty.
        Assert.Equal(0, PlayerPrefsHandler.GetOverallGold());
        Assert.Equal(string.Empty, PlayerPrefs.GetString("name"));
    }

    [Fact]
    public void FirstPlayShowsTheTutorialUntilSkippedThenTheLevelMenu()
    {
        using var game = Named();
        game.Do("click Play");
        string screen = game.Show();
        // The first Play opens tutorial slide 1 over the level menu. One Next reaches slide 2, and
        // the next one leaves Next disabled.
        Assert.Contains("Slide: image 1", screen);
        Assert.Contains("== LevelMenu ==", screen);

        game.Do("click Next");
        Assert.Contains("Slide: image 2", game.Show());
        game.Do("click Next");
        Assert.Contains("[Next] (disabled)", game.Show());

        game.Do("click Skip");
        Assert.DoesNotContain("== Tutorial ==", game.Show());
        // Skip records the tutorial as seen, so after Restart Play goes straight to the level
        // menu.
        Assert.True(PlayerPrefsHandler.GetTutorial());

        game.Restart();
        game.Do("click Play");
        screen = game.Show();
        Assert.DoesNotContain("== Tutorial ==", screen);
        Assert.Contains("== LevelMenu ==", screen);
    }

    [Fact]
    public void LevelSelectShowsStarsLocksAndLoadsTheClickedLevel()
    {
        using var game = Named();
        PlayerPrefsHandler.SetOverallStars(2);
        PlayerPrefsHandler.SetOverallGold(77);
        // Level 1 has three coins: stars above 1, 2 and 3 gold; a best of 3 lights two.
        PlayerPrefsHandler.SetLevelGold(1, 1, 3);
        // Restart rebuilds the menu from the values just stored.
        game.Restart();
        game.Do("click Play", "click Skip");

        string screen = game.Show();
        // Each level button shows the stars it needs: 1, 2 and 4. Level 3 stays disabled at 2
        // stars. Level 1 lights two stars, level 2 none.
        Assert.Contains("[LevelButton(Clone)#1: 1]", screen);
        Assert.Contains("[LevelButton(Clone)#2: 2]", screen);
        Assert.Contains("[LevelButton(Clone)#3: 4] (disabled)", screen);
        Assert.Contains("Star1#1: image\n", screen.Replace("\r", ""));
        Assert.Contains("Star2#1: image\n", screen.Replace("\r", ""));
        Assert.Contains("Star3#1: image (off)", screen);
        Assert.Contains("Star1#2: image (off)", screen);
        Assert.Contains("Gold: \"77\"", screen);
        Assert.Contains("Stars: \"2\"", screen);

        // A disabled button only prints a warning; the scene stays on the menu.
        Assert.Contains("is not interactable", game.Do("click LevelButton(Clone)#3"));
        Assert.Equal("menu", Host.CurrentScene);

        game.Do("click LevelButton(Clone)#2");
        // Clicking level 2 loads the level scene with level 2.
        Assert.Equal("level", Host.CurrentScene);
        Assert.Equal(2, Grid.instance.currentLevel.nr);

        // A menu loaded beside the kept level handler leaves that handler in charge.
        game.Do("load menu", "click Play", "click LevelButton(Clone)#1");
        Assert.Contains("Ammo: \"10/10\"", game.Show());
    }

    [Fact]
    public void ShopBuysAndSelectsHeroesAndTheNextLevelUsesThem()
    {
        using var game = Named();
        game.Do("click Shop", "click Heroes");
        string screen = game.Show();
        // Hero 2 costs 100 and has speed 4, power 3 and HP 15. The first hero is already selected,
        // and hero 2 needs 2 stars.
        Assert.Contains("Price#2: \"100\"", screen);
        Assert.Contains("Speed#2: \"SPEED:4\"", screen);
        Assert.Contains("Power#2: \"POWER:3\"", screen);
        Assert.Contains("HP#2: \"HP:15\"", screen);
        Assert.Contains("[Buy#1: Selected] (disabled)", screen);
        Assert.Contains("[Buy#2: Need 2 stars] (disabled)", screen);

        PlayerPrefsHandler.SetOverallStars(10);
        PlayerPrefsHandler.SetOverallGold(250);
        // Heroes is clicked again so the buttons reflect 10 stars and 250 gold.
        game.Do("click Heroes");
        Assert.Contains("[Buy#3: Buy]", game.Show());

        // Too little gold: nothing changes.
        game.Do("click Buy#3");
        Assert.Equal(250, PlayerPrefsHandler.GetOverallGold());
        Assert.False(PlayerPrefsHandler.GetOwnedHero(3));

        // Buying hero 2 takes 100 gold, 250 to 150, and the button turns to Select; a second click
        // selects it.
        game.Do("click Buy#2");
        screen = game.Show();
        Assert.Contains("Gold: \"150\"", screen);
        Assert.Contains("[Buy#2: Select]", screen);
        Assert.True(PlayerPrefsHandler.GetOwnedHero(2));

        game.Do("click Buy#2");
        Assert.Contains("[Buy#2: Selected] (disabled)", game.Show());
        Assert.Equal(2, PlayerPrefsHandler.GetCurrentHero());

        game.Do("click Levels", "click Skip", "click LevelButton(Clone)#1");
        // The next level takes hero 2's speed, HP and strength, and the bar shows 15/15.
        Assert.Equal(4f, PlayerController.instance.speed);
        Assert.Equal(15f, PlayerController.instance.HP);
        Assert.Equal(3, PlayerController.instance.strength);
        Assert.Contains("15/15", game.Show());
    }

    [Fact]
    public void ShopBuysAndSelectsWeaponsAndTheNextLevelFiresThem()
    {
        using var game = Named();
        PlayerPrefsHandler.SetOverallStars(2);
        PlayerPrefsHandler.SetOverallGold(150);
        game.Do("click Shop", "click Weapons");
        string screen = game.Show();
        Assert.Contains("Ammo#2: \"AMMO:15\"", screen);
        Assert.Contains("Power#2: \"POWER:2\"", screen);
        Assert.Contains("Speed#2: \"SPEED:8\"", screen);
        // Weapon 2 holds 15 rounds with power 2 and speed 8; weapon 3 needs 6 stars.
        Assert.Contains("[Buy#3: Need 6 stars] (disabled)", screen);

        game.Do("click Buy#2", "click Buy#2");
        // The first click buys weapon 2 for all 150 gold, the second selects it.
        Assert.Equal(0, PlayerPrefsHandler.GetOverallGold());
        Assert.Equal(2, PlayerPrefsHandler.GetCurrentWeapon());

        game.Do("click Levels", "click Skip", "click LevelButton(Clone)#1", "frames 20", "key Space");
        // A shot uses weapon 2: 14 of 15 rounds left, and the ball carries its power and speed.
        Assert.Contains("Ammo: \"14/15\"", game.Show());
        FireBall ball = Object.FindObjectsOfType<FireBall>().Single();
        Assert.Equal(2, ball.power);
        Assert.Equal(8f, ball.maxSpeed);
    }

    [Fact]
    public void KeyRGivesStarsAndGoldThatTheShopShows()
    {
        using var game = Named();
        game.Do("click Shop", "click Heroes", "key R", "click Heroes");
        // Key R sets 150 stars and 5000 gold, shown after Heroes is reopened and still there after
        // Restart.
        Assert.Equal(150, PlayerPrefsHandler.GetOverallStars());
        Assert.Equal(5000, PlayerPrefsHandler.GetOverallGold());
        Assert.Contains("[Buy#3: Buy]", game.Show());

        game.Restart();
        game.Do("click Shop");
        Assert.Contains("Gold: \"5000\"", game.Show());
    }

    [Fact]
    public void FacebookPrintsThePageAndQuitEndsThePlayer()
    {
        using var game = Named();
        Assert.Contains("open url: https://social.example/maze-game-page", game.Do("click Facebook"));
        // Execute returns false once Quit ends the player.
        Assert.False(game.Player.Execute("click Quit"));
    }
}
