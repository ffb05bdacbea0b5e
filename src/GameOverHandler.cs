using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Game-over panel where watching a rewarded video revives the player with one life.
/// </summary>
public class GameOverHandler : MonoBehaviour
{
    private RewardBasedVideoAd videoAd;
    public Button videoButton;
    private bool used;
    // Start is called before the first frame update
    void Start()
    {
        videoAd = RewardBasedVideoAd.Instance;
        // The handlers are attached here and detached in OnDestroy. The video button stays disabled
        // until a video has loaded.
        videoAd.OnAdLoaded += OnVideoLoaded;
        videoAd.OnAdRewarded += OnVideoRewarded;
        videoAd.OnAdClosed += OnVideoClosed;
        RequestAd();
    }

    private void RequestAd()
    {
        AdRequest request = new AdRequest.Builder().Build();
        videoAd.LoadAd(request, "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
    }

    private void OnVideoRewarded(object sender, Reward e)
    {
        // Setting used makes OnEnable request a new video the next time the panel opens.
        used = true;
        UIAccess.instance.AddLives(1);
        GamePlayManager.instance.SetGameState(GameState.Play);
        TextInfoHandler.instance.AddInfo("Resurrected!",Color.yellow, PlayerController.instance.transform.position);
        // Normal time is restored before the panel hides.
        Time.timeScale = 1;
        gameObject.SetActive(false);
    }

    private void OnVideoClosed(object sender, EventArgs e)
    {
        // A video closed before its reward leaves the panel open, so the next one is requested now.
        if (gameObject.activeSelf) RequestAd();
    }

    private void OnVideoLoaded(object sender, EventArgs e)
    {
        videoButton.interactable = true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnEnable()
    {
        if (used)
        {
            RequestAd();
        }
    }
    private void OnDisable()
    {
        // Only OnVideoLoaded turns the button back on.
        videoButton.interactable = false;
    }
    private void OnDestroy()
    {
        videoAd.OnAdLoaded -= OnVideoLoaded;
        videoAd.OnAdRewarded -= OnVideoRewarded;
        videoAd.OnAdClosed -= OnVideoClosed;
    }
    public void OnResetButton()
    {
        Time.timeScale = 1;
        GamePlayManager.instance.bannerVisible = false;
        // The banner is destroyed before the scene reloads.
        GamePlayManager.instance.bannerAd.Destroy();
        SceneManager.LoadScene("level");
    }
    public void OnVideoButton()
    {
        if (videoAd.IsLoaded())
        {
            videoAd.Show();
        }
    }
    public void OnLevelMenuButton()
    {
        gameObject.SetActive(false);
        GamePlayManager.instance.SetGameState(GameState.LevelMenu);
    }

}
