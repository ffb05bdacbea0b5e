/*
 * Drives the menu and play-state flow. SetGameState shows only the canvas that matches the new
 * GameState, and the button handlers pair that with Time.timeScale, pausing at 0 for menus and
 * resuming at 1 for play. Start copies the level number from levelHandler when one exists and
 * opens the name prompt when no name is stored. RequestInterst loads an interstitial ad with a
 * close handler supplied by the caller. Showing the ad freezes time, and InterClosed restores
 * time, removes the gameplay banner and reloads the level scene.
 */
using Assets.Scripts;
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public enum GameState
{
    Play, Pause, LevelComplete, MainMenu, GameOver, LevelMenu, Shop
}

public class GameManager : MonoBehaviour
{
    public int currentLevel;
    public GameState currentState;
    /// <summary>
    /// Assigned in Start, so scripts that read it before this object's Start has run see whatever
    /// it held before.
    /// </summary>
    public static GameManager instance;

    public Canvas pauseMenu;
    public Canvas levelMenu;
    public Canvas levelPickedMenu;
    public Canvas mainMenu;
    public Canvas levelComplete;
    public Canvas playUI;
    public Canvas shopUI;
    public GameObject tutorial;
    public GameObject nameManager;
    public GameObject settingsMenu;

    private InterstitialAd interst;

    // Use this for initialization
    void Start()
    {

        if (levelHandler.instance != null)
        {
            currentLevel = levelHandler.instance.currentLevel;
        }
        else
        {
            currentLevel = 0;
        }

        instance = this;

        string name = PlayerPrefs.GetString("name");
        // PlayerPrefs.GetString returns an empty string for a missing key, so a first run shows
        // the name prompt.
        if (name == string.Empty)
        {
            nameManager.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each canvas is enabled only when its state matches and disabled otherwise, and null
    /// references are skipped. levelPickedMenu is not touched here. For GameOver every canvas set
    /// here ends up disabled.
    /// </summary>
    public void SetGameState(GameState gs)
    {
        currentState = gs;
        if (pauseMenu != null)
            pauseMenu.enabled = (currentState == GameState.Pause);
        if (mainMenu != null)
            mainMenu.enabled = (currentState == GameState.MainMenu);

        if (playUI != null)
            playUI.enabled = (currentState == GameState.Play);

        if (shopUI != null)
            shopUI.enabled = (currentState == GameState.Shop);

        if (levelComplete != null)
        {
            if (currentState == GameState.LevelComplete)
            {
                levelComplete.enabled = (currentState == GameState.LevelComplete);
            }
            else
            {
                levelComplete.enabled = (false);
            }
        }

        if (levelMenu != null)
            levelMenu.enabled = (currentState == GameState.LevelMenu);
        if (currentState == GameState.GameOver)
        {
           
        }
    }

    public void showAd(InterstitialAd ad)
    {
        if(ad.IsLoaded())
        {
            // Time stays stopped while the ad is up; InterClosed, when passed as the close
            // handler, sets it back to 1.
            Time.timeScale = 0;
            interst.Show();
        }
    }

    public void RequestInterst(InterstitialAd interst2, System.EventHandler<System.EventArgs> OnClosed)
    {
        string adUnitId = "YOUR_AD_UNIT_ID";
        interst = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder()
       .AddTestDevice("SIMULATOR")
       .AddTestDevice("YOUR_TEST_DEVICE_ID")
       .Build();


        // Subscribed before loading, so the handler is in place for any later show of this ad.
        interst.OnAdClosed += OnClosed;
        interst.LoadAd(request);
    }

    public void InterClosed(object sender, EventArgs args)
    {
        // Restores normal time before the scene reload so the new scene does not start frozen.
        Time.timeScale = 1;
        GamePlayManager.instance.bannerAd.Destroy();
        SceneManager.LoadScene("level");
    }

    public void OnLevelChoiceClick()
    {
        // The clicked button is the currently selected UI object, and its LevelButton supplies the
        // level number, so this handler works only from buttons carrying that component.
        GameObject tmp = EventSystem.current.currentSelectedGameObject;
        levelHandler.instance.setLevel(tmp.GetComponent<LevelButton>().levelNr);
    }

    public void OnClickPlayButton()
    {
        // Until the tutorial flag is set, the menu banner is destroyed and marked hidden before
        // the tutorial object is shown.
        if (!PlayerPrefsHandler.GetTutorial())
        {
            levelHandler.instance.bannerView.Destroy();
            levelHandler.instance.bannerVisible = false;
            tutorial.SetActive(true);
        }

        // Resets time because the menus opened by OnPauseButton and OnLevelMenuButton leave it at
        // 0.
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
        settingsMenu.SetActive(true);
    }

    public void OnQuitButton()
    {
        Application.Quit();
    }

    public void OnResetLevelButton()
    {
        levelHandler.instance.resetLevel();
        SetGameState(GameState.Play);
    }

    public void OnNextLevelButton()
    {
        levelHandler.instance.nextLevel();
    }

    public void OnShopButton()
    {
        SetGameState(GameState.Shop);
    }

    public void OnFacebookButton()
    {
        Application.OpenURL("https://social.example/maze-game-page");
    }

}
