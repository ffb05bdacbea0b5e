/*
 * Runs one play scene as a singleton: on start it spawns the chosen hero from `levelHandler` data,
 * copies the hero and weapon stats from the lists onto its components, and loads an interstitial
 * and a top banner ad. `SetGameState` is the hub for menu changes; UI button handlers call it
 * after setting `Time.timeScale` (0 pauses, 1 resumes). It enables the matching canvas and then
 * runs the state's side effects: saving highscores, hiding the banner, showing game over, or
 * rebuilding the level list. `Update` keeps the banner hidden in the main menu and shown
 * otherwise, using `bannerVisible` as the shared flag.
 */
using GoogleMobileAds.Api;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Assets.Scripts;
using Assets.Scripts.Helper;
using UnityEngine.EventSystems;

public class GamePlayManager : MonoBehaviour
{

    public int currentLevel;
    public GameState currentState;
    /// <summary>
    /// Assigned at the end of `Start`, so it stays null while the hero is being set up and until
    /// this object's `Start` has run.
    /// </summary>
    public static GamePlayManager instance = null;

    public Canvas pauseMenu;
    public Canvas levelMenu;
    public Canvas levelPickedMenu;
    public Canvas mainMenu;
    public Canvas levelComplete;
    public Canvas playUI;
    public GameObject gameOverCan;
    public InterstitialAd completeLevelAd;
    public InterstitialAd gameOverAd;
    public BannerView bannerAd;
    

    public GameObject levelHover;
    public GameObject settingsMenu;
    public bool bannerVisible = false;
    public bool settingsCan;
    public bool countTimer = true; 
    

    // Use this for initialization
    void Start()
    {
        if (levelHandler.instance != null)
        {
            currentLevel = levelHandler.instance.currentLevel;
            // Hero and weapon numbers from `PlayerPrefsHandler` are 1-based, so 1 is subtracted to
            // index the prefab and stat lists.
            GameObject go = Instantiate(levelHandler.instance.heroPrefabs[PlayerPrefsHandler.GetCurrentHero() - 1]);
            // Adding `Vector3.one / 2` moves each axis by half a unit, so a start point of (3, 4)
            // places the hero at (3.5, 4.5, 0.5).
            go.transform.position = new Vector3(levelHandler.instance.levels[levelHandler.instance.currentLevel].startPoint.x, levelHandler.instance.levels[levelHandler.instance.currentLevel].startPoint.y) + Vector3.one / 2;

            int heroNr = PlayerPrefsHandler.GetCurrentHero();
            Hero actHero = levelHandler.instance.heroList[heroNr - 1];
            go.GetComponent<PlayerController>().speed = actHero.speed;
            go.GetComponent<PlayerController>().HP = actHero.hp;
            go.GetComponent<PlayerController>().strength = actHero.strength;
            go.GetComponent<PlayerController>().currentHP = actHero.hp;

            go.GetComponent<PlayerController>().dir = PlayerController.Direction.zero;
            go.GetComponent<PlayerController>().nextDir = PlayerController.Direction.zero;
            // With both directions at zero and the target set to its own position, the hero starts
            // standing still.
            go.GetComponent<PlayerController>().target = go.transform.position;

            Weapon actWeapon = levelHandler.instance.weaponList[(PlayerPrefsHandler.GetCurrentWeapon() - 1)];
            Gun gun = go.GetComponent<Gun>();
            gun.bullet = levelHandler.instance.weaponsPrefabs[(PlayerPrefsHandler.GetCurrentWeapon() - 1)];
            gun.maxAmmo = actWeapon.ammoMax;
            gun.currentAmmo = actWeapon.ammoMax;
            // These values are written to the bullet prefab's `FireBall` component itself, not to
            // a spawned copy.
            gun.bullet.GetComponent<FireBall>().maxSpeed = actWeapon.speed;
            gun.bullet.GetComponent<FireBall>().power = actWeapon.power;
        }
        else
        {
            // Without a `levelHandler` no hero is spawned, and the level number falls back to 0.
            currentLevel = 0;
        }
        instance = this;
        RequestInterst();
    }

    public void RequestInterst()
    {
        string id = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
        
        completeLevelAd = new InterstitialAd(id);
        AdRequest request = new AdRequest.Builder().Build();
        completeLevelAd.LoadAd(request);

        AdRequest request2 = new AdRequest.Builder()
        .Build();

        string bannerId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
        bannerAd = new BannerView(bannerId, AdSize.Banner, AdPosition.Top);

        // Setting the flag when the banner loads lets `Update` know whether it still needs to hide
        // or show the banner.
        bannerAd.OnAdLoaded += (sender, args) => { bannerVisible = true; };
        bannerAd.LoadAd(request2);
    }

    /// <summary>
    /// Resets the time scale before reloading the `level` scene, so the fresh scene does not start
    /// frozen.
    /// </summary>
    public void OnGameOverAdClosed(object sender, EventArgs args)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("level");
    }

    // Update is called once per frame
    void Update()
    {
        if (currentState == GameState.MainMenu)
        {
            if (bannerVisible)
            {
                bannerAd.Hide();
                bannerVisible = false;
            }
        }
        else
        {
            if (!bannerVisible)
            {
                bannerAd.Show();
                bannerVisible = true;
            }
        }
    }

    void handleHighscore()
    {
        string actLevelname = levelHandler.instance.levels[levelHandler.instance.currentLevel].levelName;
        int actLevelnr = levelHandler.instance.levels[levelHandler.instance.currentLevel].nr;
        List<highscorePos> hps = new List<highscorePos>();
        // Reads the level's ten stored entries, ranked 1 to 10, each with a gold score and a time.
        for (int i = 0; i < 10; i++)
        {
            int score = PlayerPrefsHandler.GetLevelGold(i + 1, actLevelnr);
            float time = PlayerPrefs.GetFloat((i + 1).ToString() + actLevelname + "time");
            highscorePos temp = new highscorePos();
            temp.score = score;
            temp.time = time;
            hps.Add(temp);
        }
        // Sorting uses the comparison defined by `highscorePos`, so `hps[0]` is whatever entry
        // that comparison puts first.
        hps.Sort();
        highscorePos pos = hps[0];
        highscorePos contender = new highscorePos();
        contender.score = UIAccess.instance.points;
        contender.time = UIAccess.instance.timeCurrent;
        // The run's points and time are added as an eleventh entry. After sorting, the last entry
        // is dropped, which keeps the table at ten.
        hps.Add(contender);
        hps.Sort();
        hps.RemoveAt(hps.Count - 1);
        highscorePos newOne = hps[0];

        int highscore = PlayerPrefsHandler.GetOverallGold();
        // The overall total swaps the old leading score for the new one. With an overall total of
        // 200, an old best of 50 and a new best of 80, it becomes 230.
        highscore = highscore - pos.score + newOne.score;
        PlayerPrefsHandler.SetOverallGold(highscore);

        float timescore = PlayerPrefs.GetFloat("overallTime");
        // The overall time is adjusted the same way, using the times of the old and new leading
        // entries.
        timescore = timescore - pos.time + newOne.time;
        PlayerPrefs.SetFloat("overallTime", timescore);
 

        for (int i = 0; i < 10; i++)
        {
            PlayerPrefs.SetInt((i + 1).ToString() + actLevelname, hps[i].score);
            PlayerPrefs.SetFloat((i + 1).ToString() + actLevelname + "time", hps[i].time);
        }
        hps.Clear();
    }

    public void SetGameState(GameState gs)
    {
        currentState = gs;
        // Each canvas is enabled only while its own state is active, and unassigned canvases are
        // skipped. Game over has no canvas here and is handled by `GameOverHandler`.
        if (pauseMenu != null)
        {
            pauseMenu.enabled = (currentState == GameState.Pause);
        }
        if (mainMenu != null)
        {
            mainMenu.enabled = (currentState == GameState.MainMenu);
        }
        if (playUI != null)
        {
            playUI.enabled = (currentState == GameState.Play);
        }
        if (levelComplete != null)
        {
            levelComplete.enabled = (currentState == GameState.LevelComplete);
        }
        if (levelMenu != null)
        {
            levelMenu.enabled = (currentState == GameState.LevelMenu);
        }
        if (gs == GameState.LevelComplete)
        {
            // Saving the highscore relies on `UIAccess.instance` and `levelHandler.instance`
            // existing when this state is entered.
            handleHighscore();
        }
        if (gs == GameState.MainMenu)
        {
            bannerVisible = false;
            bannerAd.Hide();
        }
        if (currentState == GameState.GameOver)
        {
            GameOverHandler();
        }
        if (gs == GameState.LevelMenu)
        {
            // Clears the children of the nested level-list container before
            // `LevelChoicePanel.init` repopulates it.
            foreach (Transform t in levelMenu.transform.GetChild(0).GetChild(0).GetChild(0).transform)
            {
                Destroy(t.gameObject);
            }
            GameObject go = GameObject.Find("Levels");
            if (go != null)
            {
                go.GetComponent<LevelChoicePanel>().init();
            }
        }
    }
    public void showAd()
    {
    }
    public void OnHighscoreButton()
    {
      
    }
    public void OnLevelChoiceClick()
    {
        // Finds the level from the UI element currently selected by the event system, which must
        // carry a `LevelButton`.
        GameObject go = EventSystem.current.currentSelectedGameObject;
        levelHandler.instance.setLevel(go.GetComponent<LevelButton>().levelNr);
    }
    public void GameOverHandler()
    {
        // Freezes game time before showing the game-over object.
        Time.timeScale = 0;
        gameOverCan.SetActive(true);
    }
    public void OnClickPlayButton()
    {
        Time.timeScale = 1;
        SetGameState(GameState.LevelMenu);
    }
    public void OnPauseButton()
    {
        Time.timeScale = 0;
        SetGameState(GameState.Pause);
    }
    public void OnLevelMenuButton()
    {
        Time.timeScale = 0;
        SetGameState(GameState.LevelMenu);
    }
    public void OnSettingsButton()
    {
        Time.timeScale = 0;
        // Opens settings without changing `currentState`, so the canvases stay as they were while
        // time is paused.
        settingsCan = true;
        settingsMenu.SetActive(true);
    }
    public void OnQuitButton()
    {
        Application.Quit();
    }
    public void OnResetLevelButton()
    {
        levelHandler.instance.resetLevel();
    }
    public void OnReturnGame()
    {
        Time.timeScale = 1;
        SetGameState(GameState.Play);
    }
    public void OnNextLevelButton()
    {
        levelHandler.instance.nextLevel();
    }
    public void OnFacebookButton()
    {
        string share_msg = "https://gamepage.example/maze";
        // Escapes the share address and appends it as the `u` query parameter of a share page,
        // then opens that page in the browser.
        string url = "https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeUriString(share_msg);
        Application.OpenURL(url);
    }
}
