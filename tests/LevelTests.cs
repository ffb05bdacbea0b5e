/*
 * Plays level 1 through the Game harness and checks the maze, hero movement, pickups, enemies,
 * shots, surprise boxes, menus and level completion. Every test but the first starts from Level1,
 * which clears the level's enemies and turns off random boxes, so a test places only what it
 * checks with Drop, Enemy and Place on cell coordinates. Time passes only through "frames N"
 * commands. Results are read from the Show text, the scripts' static instances and PlayerPrefs.
 * Random outcomes rest on the seed the Game constructor passes to Random.InitState, or on a reseed
 * inside the test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// Level 1, y counted from the bottom: start (1,7), coin (3,7), boots (5,7), exit (11,7); coin
/// (1,5), clock (3,5); ammo (1,3), surprise (4,3), berserk (9,3); enemy (11,2); coin (1,1).
/// </summary>
public class LevelTests
{
    /// <summary>
    /// Read on every use, not cached, so after a scene reload such as Restart it returns whatever
    /// PlayerController.instance then holds.
    /// </summary>
    private static PlayerController Hero { get { return PlayerController.instance; } }

    /// <summary>
    /// Maps a cell to its centre at z 0. For example, cell (3,5) becomes (3.5, 5.5, 0). Every
    /// position the tests set or compare goes through this.
    /// </summary>
    private static Vector3 Centre(int x, int y) { return new Vector3(x + 0.5f, y + 0.5f); }

    private static void AssertAt(int x, int y)
    {
        // The cast to Vector2 drops z, and Unity's Vector2 equality allows a tiny tolerance. A
        // hero resting on the centre passes, one still between cells fails, and the message prints
        // the real position.
        Assert.True(new Vector2(x + 0.5f, y + 0.5f) == (Vector2)Hero.transform.position, "hero at " + Hero.transform.position);
    }

    private static void Place(int x, int y)
    {
        Hero.transform.position = Centre(x, y);
        // The movement target moves too. Without this, target would still hold the previous cell.
        Hero.target = Hero.transform.position;
    }

    /// <summary>Puts a copy of the grid's object for a map code on a cell.</summary>
    private static GameObject Drop(int code, int x, int y)
    {
        // The prefab is picked by its map code. The asserts show 2 gives a coin, 4 ammo and 10 a
        // surprise box. Only the copy's position is set here; the pickup happens on a later frame.
        GameObject go = UnityEngine.Object.Instantiate(Grid.instance.objects[code]);
        go.transform.position = Centre(x, y);
        return go;
    }

    private static enemyHandler Enemy(int x, int y)
    {
        var enemy = Grid.instance.SpawnEnemy(x, y).GetComponent<enemyHandler>();
        // The route becomes a single point, the enemy's own cell, and init runs only after that. A
        // test therefore gets an enemy on a known cell instead of one on a generated route.
        enemy.targets = new List<Vector3> { Centre(x, y) };
        enemy.init();
        return enemy;
    }

    private static Game Level1()
    {
        Game game = Game.AtLevel(1);
        // No enemies and no surprise boxes but those a test puts down.
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy")) UnityEngine.Object.Destroy(enemy);
        Grid.instance.surpriseChance = 0f;
        // Object.Destroy takes effect at the end of a frame. The 20 frames let the removed enemies
        // vanish before the test begins.
        game.Do("frames 20");
        return game;
    }

    /// <summary>
    /// Counts active objects in loaded scenes; a destroyed one drops out once its frame ends.
    /// </summary>
    private static int Count<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().Length; }

    [Fact]
    public void LevelStartsWithTheMazeTheHeroTheHudAndPatrollingEnemies()
    {
        // The settings files read the same where the decimal separator is a comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        using var game = Game.AtLevel(1);
        // The culture is restored right after loading, so only the level's own file parsing runs
        // under de-DE. There, a culture-sensitive read of "1.5" would give 15, which the speed
        // check catches. The float.Parse further down runs in the original culture.
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(new[] { 1f, 1.5f, 2f }, levelHandler.instance.enemiesList.Select(e => e.speed));
        game.Do("frames 5");
        // Row 0 is skipped and rows 1 to 9 are read top down, so y = 9 - row: row 1 is y 8 and row
        // 9 is y 0. Code "1" is a wall.
        string[] rows = Resources.Load<TextAsset>("Maps/level_1").text.Split("\r\n");
        var walls = new HashSet<(int, int)>();
        for (int row = 1; row <= 9; row++)
        {
            string[] codes = rows[row].Split(',');
            for (int x = 0; x < codes.Length; x++) if (codes[x] == "1") walls.Add((x, 9 - row));
        }
        // SetEquals fails on a wall missing from the scene or on an extra one drawn where the file
        // has none.
        var drawn = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.name == "Wall(Clone)")
            .Select(s => ((int)s.transform.position.x, (int)s.transform.position.y));
        Assert.True(walls.SetEquals(drawn));

        AssertAt(1, 7);
        Assert.Equal(3f, Hero.speed);
        Assert.Equal(2, Hero.strength);
        string screen = game.Show();
        Assert.Contains("Points: \"0\"", screen);
        Assert.Contains("Lives: \"3\"", screen);
        Assert.Contains("Ammo: \"10/10\"", screen);
        Assert.Contains(": 10/10", screen);
        // Ten more frames must move the level timer forward.
        float time = UIAccess.instance.timeCurrent;
        game.Do("frames 10");
        Assert.True(UIAccess.instance.timeCurrent > time);

        // This test skips Level1, so the level's own enemy remains; Single fails on none or
        // several.
        enemyHandler enemy = UnityEngine.Object.FindObjectsOfType<enemyHandler>().Single();
        // The enemy's number label picks its line, number - 1. Column 1 holds the full HP that
        // both the enemy and its HUD bar must show.
        string[] stats = Resources.Load<TextAsset>("enemies").text.Split("\r\n")[int.Parse(enemy.nr.text) - 1].Split(',');
        Assert.Equal(float.Parse(stats[1]), enemy.HP);
        Assert.Contains(": " + stats[1] + "/" + stats[1], screen);
        // The generated route has 2 to 9 points, each one cell from the next, checked to three
        // decimals.
        Assert.InRange(enemy.targets.Count, 2, 9);
        for (int i = 1; i < enemy.targets.Count; i++) Assert.Equal(1f, Vector3.Distance(enemy.targets[i], enemy.targets[i - 1]), 3);
        var path = enemy.targets.Select(t => ((int)t.x, (int)t.y)).ToList();
        var visited = new HashSet<(int, int)>();
        // For up to 900 frames the enemy must stay on its route cells. The loop stops early if
        // Unity has destroyed it.
        for (int frame = 0; frame < 900; frame++)
        {
            game.Do("frames 1");
            if (enemy == null) break;
            var cell = ((int)enemy.transform.position.x, (int)Math.Floor(enemy.transform.position.y));
            Assert.Contains(cell, path);
            visited.Add(cell);
        }
        // A surviving enemy must have visited every route cell by the end.
        Assert.True(enemy == null || visited.Count == path.Count);
    }

    [Fact]
    public void HeroMovesCellByCellTurnsReversesAndFollowsArrowsAndSwipes()
    {
        using var game = Level1();
        // Walking right from (1,7), the hero halts at (6,7) within 150 frames.
        game.Do("key RightArrow", "frames 150");
        AssertAt(6, 7);
        Assert.Equal(PlayerController.Direction.right, Hero.dir);

        // A turn pressed mid-move waits for the first open cell: (6,6) has a wall to the left.
        game.Do("key DownArrow 5", "key LeftArrow", "frames 200");
        AssertAt(3, 5);
        Assert.True(Hero.GetComponent<SpriteRenderer>().flipX);

        Place(1, 7);
        // Left pressed 20 frames into a rightward move reverses the hero at once; 60 frames later
        // it is back on (1,7).
        game.Do("key RightArrow", "frames 20", "key LeftArrow");
        Assert.Equal(PlayerController.Direction.left, Hero.dir);
        game.Do("frames 60");
        AssertAt(1, 7);

        // Holding the on-screen Down button moves the hero from (1,7) to (1,1), and its local
        // right axis now points down.
        game.Do("hover Down", "frames 150", "leave Down");
        AssertAt(1, 1);
        Assert.True(Vector3.down == Hero.transform.localRotation * Vector3.right);

        // A drag under 100 px does nothing; a longer one moves by its larger axis.
        game.Do("mouse 100 100", "press", "frames", "mouse 160 150", "release", "frames 30");
        // The first drag is (60,50), both under 100, so nothing happens.
        AssertAt(1, 1);
        // The second drag is (200,50): x is larger, so the hero goes right to (11,1).
        game.Do("mouse 100 100", "press", "frames", "mouse 300 150", "release", "frames 300");
        AssertAt(11, 1);
    }

    [Fact]
    public void PickupsGiveTheirPointsAndEffectsForFiveSeconds()
    {
        using var game = Level1();
        GameObject coin = Drop(2, 1, 7);
        // A coin on the hero's cell is taken in one frame: 1 point, a "Coin" message and the coin
        // destroyed.
        Assert.Contains("Info(Clone): \"Coin\"", game.Do("frames", "show"));
        Assert.Equal(1, UIAccess.instance.points);
        Assert.True(coin == null);

        Drop(8, 1, 7);
        Drop(11, 1, 7);
        Drop(9, 1, 7);
        // Codes 8, 11 and 9 are all taken in one frame, adding 9 points to the coin's 1. Speed
        // becomes 3 × 1.4 = 4.2, berserk tints the hero red, and the timer freezes with a cyan
        // label.
        game.Do("frames");
        Assert.Equal(10, UIAccess.instance.points);
        Assert.Equal(4.2f, Hero.speed, 3);
        Assert.True(Hero.berserkMode);
        Assert.Equal(Color.red, Hero.GetComponent<SpriteRenderer>().color);
        Assert.False(GamePlayManager.instance.countTimer);
        Assert.Equal(Color.cyan, UIAccess.instance.time.color);
        float time = UIAccess.instance.timeCurrent;
        // The effects still hold after 200 frames and have all ended by 300.
        game.Do("frames 200");
        Assert.Equal(time, UIAccess.instance.timeCurrent);
        game.Do("frames 100");
        Assert.Equal(3f, Hero.speed);
        Assert.False(Hero.berserkMode);
        Assert.Equal(Color.white, Hero.GetComponent<SpriteRenderer>().color);
        Assert.True(GamePlayManager.instance.countTimer);

        Gun.instance.currentAmmo = 2;
        Drop(4, 1, 7);
        game.Do("frames");
        // One ammo pickup from 2 rounds lands anywhere from 7 to 10. Two more must not pass the 10
        // maximum.
        Assert.InRange(Gun.instance.currentAmmo, 7, 10);
        Drop(4, 1, 7);
        Drop(4, 1, 7);
        Assert.Contains("Ammo: \"10/10\"", game.Do("frames", "show"));

        Drop(10, 1, 7);
        string screen = game.Do("frames", "show");
        string[] effects = { "Enemy Spawned!", "5 Coins", "Speed Up", "Time Freeze", "Ammo", "Berserk" };
        // The box's outcome is random, so any listed message or an indicator counts. In each case
        // the box must leave the hero's cell.
        Assert.True(effects.Any(e => screen.Contains("\"" + e + "\"")) || GameObject.Find("Indicator(Clone)") != null);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Surprise"), s => s.transform.position == Centre(1, 7));
    }

    [Fact]
    public void EnemiesCostHpOrKillTheHero()
    {
        using var game = Level1();
        enemyHandler weak = Enemy(3, 5);
        weak.strength = 1;
        weak.goldReward = 5;
        Place(3, 5);
        game.Do("frames");
        // Strength 1 against the hero's 2 kills the enemy for 1 HP, 10 to 9. The 8 points are the
        // reward of 5 plus 3 counted on (3,5), where the layout has the clock.
        Assert.Equal(9f, Hero.currentHP);
        Assert.True(weak == null);
        Assert.Equal(5 + 3, UIAccess.instance.points);

        enemyHandler spawned = Enemy(4, 5);
        spawned.strength = 1;
        spawned.goldReward = 5;
        spawned.surpriseSpawned = true;
        Place(4, 5);
        game.Do("frames");
        // A surprise-spawned enemy dies the same way but adds no points.
        Assert.True(spawned == null);
        Assert.Equal(8, UIAccess.instance.points);

        enemyHandler strong = Enemy(5, 5);
        strong.strength = 5;
        Place(5, 5);
        // Strength 5 kills the hero: a life lost, a message, and a respawn at (1,7) with HP 10.
        // Input then stays off: 20 arrow frames leave the hero in place, and 40 frames later input
        // is back.
        string screen = game.Do("frames", "show");
        Assert.Contains("Lives: \"2\"", screen);
        Assert.Contains("\"You died\"", screen);
        AssertAt(1, 7);
        Assert.Equal(10f, Hero.currentHP);
        Assert.False(PlayerController.allowInput);
        Assert.False(GamePlayManager.instance.countTimer);
        game.Do("key RightArrow 20");
        AssertAt(1, 7);
        game.Do("frames 40");
        Assert.True(PlayerController.allowInput);
    }

    [Fact]
    public void SurpriseEnemyBesideTheRightEdgeStaysInsideTheMap()
    {
        using var game = Level1();
        // (9,4) is wall and (13,4) past the edge, so the enemy goes two cells down.
        Place(11, 4);
        // Finds the first seed whose first Range(0, 1.45) draw is below 0.3, then reseeds so the
        // box's draw repeats it. The asserts below show this draw spawns an enemy.
        int seed = Enumerable.Range(1, 100).First(s => { UnityEngine.Random.InitState(s); return UnityEngine.Random.Range(0f, 1.45f) < 0.3f; });
        UnityEngine.Random.InitState(seed);
        Drop(10, 11, 4);
        string output = game.Do("frames");
        // A spawn that tried a cell outside the map would print an error. The route must instead
        // start at (11,2).
        Assert.DoesNotContain("error", output);
        enemyHandler enemy = UnityEngine.Object.FindObjectsOfType<enemyHandler>().Single();
        Assert.True(enemy.surpriseSpawned);
        Assert.Equal(Centre(11, 2), enemy.targets[0]);
    }

    [Fact]
    public void SpaceFiresTheWayTheHeroFacesUntilAWallOrAnEnemy()
    {
        using var game = Level1();
        // Holding Space for 10 frames fires once: 9/10 ammo and one ball, gone within 80 frames.
        game.Do("key Space 10");
        Assert.Contains("Ammo: \"9/10\"", game.Show());
        Assert.Equal(1, Count<FireBall>());
        game.Do("frames 80");
        Assert.Equal(0, Count<FireBall>());

        var ways = new Dictionary<PlayerController.Direction, Vector3>
        {
            [PlayerController.Direction.up] = Vector3.up, [PlayerController.Direction.down] = Vector3.down,
            [PlayerController.Direction.left] = Vector3.left, [PlayerController.Direction.right] = Vector3.right
        };
        // From (6,5), each facing must send the ball along that axis; after 2 frames its
        // normalised offset is within 0.01. The 60 frames clear each ball so Single finds only the
        // next.
        foreach (var way in ways)
        {
            Place(6, 5);
            Hero.dir = way.Key;
            game.Do("key Space", "frames 2");
            FireBall ball = UnityEngine.Object.FindObjectsOfType<FireBall>().Single();
            Vector3 moved = ball.transform.position - Centre(6, 5);
            moved.z = 0;
            Assert.True(Vector3.Distance(moved / moved.magnitude, way.Value) < 0.01f, way.Key.ToString());
            game.Do("frames 60");
        }

        enemyHandler enemy = Enemy(4, 7);
        enemy.HP = enemy.currentHP = 2;
        enemy.goldReward = 7;
        Place(1, 7);
        Hero.dir = PlayerController.Direction.right;
        game.Do("key Space", "frames 40");
        // Each default shot takes 1 of the enemy's 2 HP. The second shot kills it and adds its
        // reward of 7.
        Assert.Equal(1f, enemy.currentHP);
        game.Do("key Space", "frames 40");
        Assert.True(enemy == null);
        Assert.Equal(7, UIAccess.instance.points);

        Gun.instance.currentAmmo = 0;
        game.Do("key Space");
        Assert.Equal(0, Count<FireBall>());
    }

    [Fact]
    public void SurpriseBoxesAppearNearTheHeroEveryTenSecondsAndVanish()
    {
        using var game = Level1();
        Grid.instance.surpriseChance = 1f;
        game.Do("frames 500");
        // The box Level1 left at (4,3) is excluded. With chance 1, the boxes after 500 frames must
        // match exactly the map-code-5 cells with x and y from 1 to 8, the map being indexed [x,
        // y].
        var boxes = GameObject.FindGameObjectsWithTag("Surprise").Where(b => b.transform.position != Centre(4, 3)).ToList();
        int[,] map = levelHandler.instance.levels[0].map;
        var open = new HashSet<(int, int)>();
        for (int x = 1; x < 9; x++) for (int y = 1; y < 9; y++) if (map[x, y] == 5) open.Add((x, y));
        Assert.True(open.SetEquals(boxes.Select(b => ((int)b.transform.position.x, (int)b.transform.position.y))));

        game.Do("frames 660");
        Assert.All(boxes, b => Assert.True(b == null));
    }

    [Fact]
    public void PauseResumeRestartLevelsSettingsAndShare()
    {
        using var game = Level1();
        game.Do("click Pause");
        string screen = game.Show();
        // Pause swaps PlayUI for PauseMenu and stops the timer; Resume brings both back.
        Assert.Contains("== PauseMenu ==", screen);
        Assert.DoesNotContain("== PlayUI ==", screen);
        float time = UIAccess.instance.timeCurrent;
        game.Do("frames 20");
        Assert.Equal(time, UIAccess.instance.timeCurrent);
        game.Do("click Resume", "frames 10");
        Assert.Contains("== PlayUI ==", game.Show());
        Assert.True(UIAccess.instance.timeCurrent > time);

        game.Do("click Settings");
        // Settings hides the "gui box" line until Cancel or Save. Save stores the name and lets
        // the timer run again.
        Assert.DoesNotContain("gui box", game.Show());
        game.Do("click Cancel");
        Assert.Contains("gui box", game.Show());
        game.Do("click Settings", "type Name Cleo", "click Save");
        Assert.Equal("Cleo", PlayerPrefs.GetString("name"));
        time = UIAccess.instance.timeCurrent;
        game.Do("frames 10");
        Assert.True(UIAccess.instance.timeCurrent > time);
        Assert.Contains("gui box", game.Show());

        // The share click shows up as an "open url" line in the output.
        Assert.Contains("open url: https://www.facebook.com/sharer/sharer.php?u=https://gamepage.example/maze", game.Do("click Pause", "click Facebook"));

        Place(3, 5);
        int loads = Host.SceneLoads;
        // Restart is one scene load and returns the hero from (3,5) to the start.
        game.Do("click Restart");
        Assert.Equal(loads + 1, Host.SceneLoads);
        AssertAt(1, 7);

        PlayerPrefsHandler.SetOverallStars(2);
        // With 2 overall stars, button 3 is listed but not button 4, and button 2 loads level 2.
        game.Do("click Pause", "click Levels");
        screen = game.Show();
        Assert.Contains("== LevelMenu ==", screen);
        Assert.Contains("LevelButton(Clone)#3", screen);
        Assert.DoesNotContain("LevelButton(Clone)#4", screen);
        game.Do("click LevelButton(Clone)#2");
        Assert.Equal(2, Grid.instance.currentLevel.nr);
    }

    private static string Complete(Game game, int points)
    {
        // Two frames on the finish cell let the level register completion with the chosen score.
        Place((int)Grid.instance.finishPoint.x, (int)Grid.instance.finishPoint.y);
        UIAccess.instance.points = points;
        return game.Do("frames 2", "show");
    }

    [Fact]
    public void ExitCompletesTheLevelWithStarsSavedAndItsButtons()
    {
        using var game = Level1();
        // 2 points earn one star, saved for the level and overall. Time stops, and level 1 shows
        // no interstitial.
        string screen = Complete(game, 2);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("LevelName: \"Level 1\"", screen);
        Assert.Contains("Star1: image\n", screen);
        Assert.Contains("Star2: image (off)", screen);
        Assert.Contains("Points: \"" + UIAccess.instance.pointText.text + "\"", screen);
        Assert.Contains("Time: \"" + UIAccess.instance.time.text + "\"", screen.Substring(screen.IndexOf("LevelName")));
        Assert.Equal(1, PlayerPrefsHandler.GetLevelStars(1));
        Assert.Equal(1, PlayerPrefsHandler.GetOverallStars());
        Assert.DoesNotContain("interstitial", screen);

        game.Do("click Reset");
        // The saved stars keep the best: 0 points leaves 1, while 9 points raises level and
        // overall to 3.
        Complete(game, 0);
        Assert.Equal(1, PlayerPrefsHandler.GetLevelStars(1));
        game.Do("click Reset");
        Complete(game, 9);
        Assert.Equal(3, PlayerPrefsHandler.GetLevelStars(1));
        Assert.Equal(3, PlayerPrefsHandler.GetOverallStars());

        game.Do("click Next");
        Assert.Equal(2, Grid.instance.currentLevel.nr);
        // Level 2 shows an interstitial. Level 3, reached with 4 overall stars, disables Next.
        Assert.Contains("interstitial ad shown", Complete(game, 0));
        PlayerPrefsHandler.SetOverallStars(4);
        game.Do("click Levels");
        game.Do("click LevelButton(Clone)#3");
        Assert.Contains("[Next] (disabled)", Complete(game, 0));

        game.Do("click Home");
        Assert.Equal("menu", Host.CurrentScene);
        Assert.Equal(0, levelHandler.instance.currentLevel);
        Assert.Contains("[Play]", game.Show());
    }

    [Fact]
    public void LastLifeShowsGameOverAndTheVideoRevives()
    {
        using var game = Level1();
        UIAccess.instance.lives = 1;
        // 100 damage on the last life shows GameOver with Video enabled and time stopped.
        Hero.DecreaseHP(100);
        string screen = game.Do("frames", "show");
        Assert.Contains("== GameOver ==", screen);
        Assert.Contains("[Video]", screen);
        Assert.DoesNotContain("[Video] (disabled)", screen);
        Assert.Equal(0f, Time.timeScale);

        // A video closed before its end gives no life, and another one is ready.
        RewardBasedVideoAd.Instance.closeEarly = true;
        Assert.Contains("== GameOver ==", game.Do("click Video", "show"));
        RewardBasedVideoAd.Instance.closeEarly = false;
        // The full video restores one life, shows a message and returns to Play at time scale 1.
        screen = game.Do("click Video", "show");
        Assert.Contains("rewarded video shown", screen);
        Assert.Contains("Lives: \"1\"", screen);
        Assert.Contains("\"Resurrected!\"", screen);
        Assert.DoesNotContain("== GameOver ==", screen);
        Assert.Equal(GameState.Play, GamePlayManager.instance.currentState);
        Assert.Equal(1f, Time.timeScale);

        UIAccess.instance.AddLives(-1);
        int loads = Host.SceneLoads;
        game.Do("frames", "click Restart");
        Assert.Equal(loads + 1, Host.SceneLoads);

        // Only the reloaded level's panel answers the next video: one life, one message.
        UIAccess.instance.lives = 1;
        Hero.DecreaseHP(100);
        int shown = Count<TextInfoObject>();
        screen = game.Do("frames", "click Video", "show");
        Assert.Contains("Lives: \"1\"", screen);
        // Exactly one new TextInfoObject means one message.
        Assert.Equal(shown + 1, Count<TextInfoObject>());

        UIAccess.instance.AddLives(-1);
        game.Do("frames", "click Levels");
        Assert.Contains("== LevelMenu ==", game.Show());
    }
}
