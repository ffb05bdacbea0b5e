/*
 * Holds points, elapsed time, lives and ammo and writes them to UI text. Other classes reach it
 * through instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIAccess : MonoBehaviour
{
    public static UIAccess instance;
    public Text pointText;
    public Text time;
    public Text livesText;
    public Text ammoText;
    public int points = 0;
    public float timeCurrent;
    public int lives =3;
    // Start is called before the first frame update
    void Start()
    {
        timeCurrent = 0;
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Requires GamePlayManager.instance to exist from the first frame.
        if (GamePlayManager.instance.countTimer)
        {
            timeCurrent += Time.deltaTime;
        }
        // The format uses only the second argument, so 75.456 seconds shows as 75.46.
        time.text = string.Format("{1:0.00}", (int) timeCurrent / 60, timeCurrent); 
    }

    public void AddPoint()
    {
        points++;
        pointText.text = points.ToString();
    }
    public void AddPoints(int val)
    {
        points+=val;
        pointText.text = points.ToString();
    }

    public void AddLives(int val)
    {
        lives += val;
        livesText.text = lives.ToString();
        // Lives are lost by passing a negative value: with lives at 1, AddLives(-1) gives 0 and
        // switches to GameOver.
        if (lives <= 0)
        {
            GamePlayManager.instance.SetGameState(GameState.GameOver);
        }
    }

    public void AmmoRefresh()
    {
        // Shows current over maximum ammo from Gun, such as 7/10.
        ammoText.text = Gun.instance.currentAmmo.ToString() + '/' + Gun.instance.maxAmmo.ToString();
    }
}
