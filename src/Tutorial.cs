/*
 * Pages through the sprites in Resources/Tutorial. When it passes the end, or on skip, it records
 * the tutorial as done and hides itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    // Start is called before the first frame update
    public Button nextButton;
    public Button skipButton;
    public Image img;
    public int currentNr = 0;
    public List<Sprite> tutSprites = new List<Sprite>();
    void Start()
    {
        tutSprites = Resources.LoadAll<Sprite>("Tutorial").ToList();
        // Clears runtime listeners first so only these two handlers are added by code.
        nextButton.onClick.RemoveAllListeners();
        skipButton.onClick.RemoveAllListeners();

        skipButton.onClick.AddListener(SkipLevel);
        nextButton.onClick.AddListener(NextLevel);
        // An empty folder makes this index throw.
        img.sprite = tutSprites[currentNr];
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void NextLevel()
    {
        currentNr++;
        if (currentNr < tutSprites.Count)
        {
            img.sprite = tutSprites[currentNr];
        }
        else
        {
            SkipLevel();
        }

        // With 3 sprites, two presses reach index 2 and disable next, which leaves skip to close.
        // With 1 sprite, the first press goes past the end and closes.
        if (currentNr == tutSprites.Count - 1)
        {
            nextButton.interactable = false;
        }
    }
    public void SkipLevel()
    {
        PlayerPrefsHandler.SetTutorialDone();
        gameObject.SetActive(false);
    }
}
