/*
 * Shows the level-complete panel each frame while the game is in the LevelComplete state. It
 * lights a star for each threshold of the current Level that the points exceed, and it saves a
 * better star count once. It also copies time and points from UIAccess and formats the level name.
 * The buttons pass control to levelHandler or GamePlayManager, or load the menu scene.
 */
using System;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelCompleteHandler : MonoBehaviour
{
    public Image star1;
    public Image star2;
    public Image star3;
    public Text time;
    public Text points;
    public TMPro.TextMeshProUGUI levelNameText;
    public Level thisLevel;
    public Button homeButton;
    public Button resetButton;
    public Button levelsButton;
    public Button nextLevelButton;
    /// <summary>
    /// Set after the pass that saves stars and may show the ad, so both happen once even though
    /// Update keeps running.
    /// </summary>
    private bool setStars;

    // Start is called before the first frame update
    void Start()
    {
        star1.enabled = false;
        star2.enabled = false;
        star3.enabled = false;

    }

    // Update is called once per frame
    void Update()
    {
        
        if (GamePlayManager.instance == null || GamePlayManager.instance.currentState != GameState.LevelComplete)
        {
            return;
        }
        if (thisLevel == null)
        {
            // Read from levelHandler's list at currentLevel, unless a Level was already assigned
            // in the Inspector.
            thisLevel = levelHandler.instance.levels[levelHandler.instance.currentLevel];
        }

        // With currentLevel 4 and maxLevel 5, the test is 5 < 5, which is false, so the next
        // button is disabled.
        nextLevelButton.interactable = (levelHandler.instance.currentLevel + 1 < levelHandler.instance.maxLevel);
        // Thresholds are strict: if star1 is 10, then 10 points earn no star and 11 points do.
        // Stars are only turned on here, never off.
        if (thisLevel.star1 < UIAccess.instance.points)
        {
            star1.enabled = true;
        }

        if (thisLevel.star2 < UIAccess.instance.points)
        {
            star2.enabled = true;
        }

        if (thisLevel.star3 < UIAccess.instance.points)
        {
            star3.enabled = true;
        }

        if (!setStars)
        {
            var newStars = Convert.ToInt32(star1.enabled) + Convert.ToInt32(star2.enabled) +
                           Convert.ToInt32(star3.enabled);
            var oldStars = PlayerPrefsHandler.GetLevelStars(thisLevel.nr);

            if (newStars > oldStars)
            {
                PlayerPrefsHandler.SetLevelStars(thisLevel.nr, newStars);
                // The overall total changes by the difference: old 1, new 3 and overall 5 give 7.
                PlayerPrefsHandler.SetOverallStars(PlayerPrefsHandler.GetOverallStars() - oldStars + newStars);
            }

            if (thisLevel.nr % 2 == 0 && GamePlayManager.instance.completeLevelAd.IsLoaded())
            {
                GamePlayManager.instance.completeLevelAd.Show();
            }

            setStars = true;
        }
        time.text = UIAccess.instance.time.text;
        points.text = UIAccess.instance.pointText.text;
        // Uppercases the first character and turns underscores into spaces in the rest, so
        // dark_cave becomes Dark cave. An empty name makes First throw.
        levelNameText.text = thisLevel.levelName.First().ToString().ToUpper() + thisLevel.levelName.Replace('_',' ').Substring(1);

    }

    public void homeButtonHandler()
    {
        levelHandler.instance.bannerView.Destroy();
        if (GamePlayManager.instance)
        {
            GamePlayManager.instance.bannerAd.Destroy();
        }
        Destroy(levelHandler.instance.gameObject);
        SceneManager.LoadScene("menu");
    }

    public void resetButtonHandler()
    {
        levelHandler.instance.resetLevel();
    }
    public void levelsButtonHandler()
    {
        GamePlayManager.instance.SetGameState(GameState.LevelMenu);
    }

    public void nextLevelButtonHandler()
    {
        levelHandler.instance.nextLevel();
    }
}
