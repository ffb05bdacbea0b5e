/*
 * Builds a grid of level buttons from levelHandler's level list and shows the stored overall gold
 * and stars. Levels whose star requirement exceeds the player's overall stars are locked. Clicking
 * a button records its level as levelHandler's current level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;
using System.Linq;


public class LevelChoicePanel : MonoBehaviour {

  public GameObject levelPrefab;
  private bool loaded = false;
  public static LevelChoicePanel instance;
  public Text overallGold;
  public Text overallStars;

  void Start () {
    instance = this;
    // The buttons are built here only if levelHandler already exists and they have not been built
    // yet. CleanAll can rebuild them later.
    if (levelHandler.instance != null && loaded==false)
    {
      init();
    }
    overallGold.text = Assets.Scripts.PlayerPrefsHandler.GetOverallGold().ToString();
    overallStars.text = Assets.Scripts.PlayerPrefsHandler.GetOverallStars().ToString();
  }
	
	void Update () {
	
	}

  public void CleanAll()
  {
    foreach (Transform child in gameObject.transform) 
        { Destroy(child.gameObject); }
    init();
  }

  public void init()
  {
    // The panel is stretched down by one cell height for every four levels. For example, a cell
    // height of 200 and 12 levels give 600, so the bottom edge sits 600 units below its anchor.
    float Range =  GetComponent<GridLayoutGroup>().cellSize.y * levelHandler.instance.maxLevel / 4;
    GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x, -Range);
    GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, 0);
  
    overallGold.text = Assets.Scripts.PlayerPrefsHandler.GetOverallGold().ToString();
    overallStars.text = Assets.Scripts.PlayerPrefsHandler.GetOverallStars().ToString();
    for (int i = 0; i < levelHandler.instance.maxLevel; i++)
    {
      GameObject obj = Instantiate(levelPrefab);
      obj.transform.SetParent(gameObject.transform);
      var text = obj.GetComponentsInChildren<TextMeshProUGUI>()[0];
      // levelName is 1-based ("level_1" for the first entry), while levelNr keeps the 0-based
      // index used for the levels list and for currentLevel.
      obj.GetComponent<LevelButton>().levelName = "level_"+(i+1).ToString();
      text.text = (i+1).ToString();
      obj.GetComponent<LevelButton>().levelNr = i;
      obj.GetComponent<Button>().onClick.AddListener(OnLevelChoiceClick);
      
      LevelButton butt = obj.GetComponent<LevelButton>();
      // The key here, e.g. "1level_2", is the one GetLevelGold(1, 2) reads. Each star is shown
      // only when the stored value is strictly greater than that star's threshold.
      float result = PlayerPrefs.GetInt("1"+butt.levelName);
      butt.star1.enabled = result>levelHandler.instance.levels[i].star1;
      butt.star2.enabled = result>levelHandler.instance.levels[i].star2;
      butt.star3.enabled = result>levelHandler.instance.levels[i].star3;

      if (Assets.Scripts.PlayerPrefsHandler.GetOverallStars() < levelHandler.instance.levels[butt.levelNr].requiredStars)
      {
        obj.GetComponent<Button>().interactable=false;
        text.text = levelHandler.instance.levels[i].requiredStars.ToString();
      }
     
    }

    loaded = true;
  }
  public void OnLevelChoiceClick()
  {
    // The clicked button is taken from the event system's selected object because one shared
    // listener serves every button.
    var cur = EventSystem.current.currentSelectedGameObject; 
    levelHandler.instance.currentLevel = cur.GetComponent<LevelButton>().levelNr;
  }

  public void heroInit()
  {
    List<Sprite> sprites =  Resources.LoadAll<Sprite>("Hero").ToList<Sprite>();
    TextAsset txt = Resources.Load<TextAsset>("Hero/settings");

  }

}
