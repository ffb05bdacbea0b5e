/*
 * Keeps one persistent instance that loads game data from Resources and switches to the level
 * scene. Start destroys duplicates, reads every map under Maps into Level objects in numeric
 * order, parses the hero, enemy and weapon CSV settings sorted by number, and requests a top
 * banner ad. setLevel, resetLevel and nextLevel set the time scale to 1, destroy the gameplay
 * banner and load the "level" scene.
 */
using Assets.Scripts;
using Assets.Scripts.Helper;
using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class levelHandler : MonoBehaviour
{
    public static levelHandler instance = null;
    public List<TextAsset> levelsFile = new List<TextAsset>();
    public List<GameObject> heroPrefabs = new List<GameObject>();
    public List<GameObject> weaponsPrefabs = new List<GameObject>();
    public List<Level> levels = new List<Level>();

    public List<Hero> heroList = new List<Hero>();
    public List<Enemy> enemiesList = new List<Enemy>();
    public List<Weapon> weaponList = new List<Weapon>();

    public static bool first = false;

    public int maxLevel;
    public int currentLevel;
    bool rdy = false;

    private void LoadHeroes()
    {
        if (heroList.Count == 0)
        {
            TextAsset heroesTXTs = Resources.Load<TextAsset>("Hero/settings");
            // Rows are split on '\r' and then stripped of '\n', so each CRLF line yields one row.
            // Each row must hold all six fields, or int.Parse throws on it. Floats are read with
            // the invariant culture, so "1.5" parses the same in any locale.
            string[] heroesTXT = heroesTXTs.text.Split('\r');
            foreach (string heroTXT in heroesTXT)
            {
                string t = heroTXT.Replace("\n", string.Empty);
                string[] c = t.Split(',');
                instance.heroList.Add(new Hero(int.Parse(c[0]), int.Parse(c[1]), float.Parse(c[2], CultureInfo.InvariantCulture), int.Parse(c[3]), int.Parse(c[4]), int.Parse(c[5])));
            }
            instance.heroList.Sort(new hero2listComparer());
        }

        heroPrefabs = Resources.LoadAll<GameObject>("Hero/Prefabs").ToList();
        heroPrefabs.Sort(new heroListComparer());
    }

    private void LoadEnemies()
    {
        if (enemiesList.Count == 0)
        {
            TextAsset enemiesTXTs = Resources.Load<TextAsset>("enemies");
            string[] enemiesTXT = enemiesTXTs.text.Split('\r');
            foreach (string enemyTXT in enemiesTXT)
            {
                string t = enemyTXT.Replace("\n", string.Empty);
                // Enemy rows have five fields, and the third is a float.
                string[] c = t.Split(',');
                instance.enemiesList.Add(new Enemy(int.Parse(c[0]), int.Parse(c[1]), float.Parse(c[2], CultureInfo.InvariantCulture), int.Parse(c[3]), int.Parse(c[4])));
            }
            instance.enemiesList.Sort(new enemylistComparer());
        }

        heroPrefabs = Resources.LoadAll<GameObject>("Hero/Prefabs").ToList();
        heroPrefabs.Sort(new heroListComparer());
    }

    private void LoadWeapons()
    {
        if (weaponList.Count == 0)
        {
            TextAsset weaponsTXTs = Resources.Load<TextAsset>("Weapon/settings");
            string[] weaponsTXT = weaponsTXTs.text.Split('\r');
            foreach (string weaponTXT in weaponsTXT)
            {
                string t = weaponTXT.Replace("\n", string.Empty);
                string[] c = t.Split(',');
                instance.weaponList.Add(new Weapon(int.Parse(c[0]), int.Parse(c[1]), int.Parse(c[2]), int.Parse(c[3]), int.Parse(c[4]), int.Parse(c[5])));
            }
            instance.weaponList.Sort(new weaponlistComparer());

            weaponsPrefabs = Resources.LoadAll<GameObject>("Weapon/Prefabs").ToList();
            // Weapon prefabs use the hero comparer, so their names must also be plain integers
            // such as "3".
            weaponsPrefabs.Sort(new heroListComparer());
        }
        
    }

    class listComparer : IComparer<TextAsset>
    {
        public int Compare(TextAsset x, TextAsset y)
        {
            // Compares the number after the first underscore, so map_2 sorts before map_10, the
            // reverse of a string sort.
            return int.Parse(x.name.Split('_')[1]).CompareTo(int.Parse(y.name.Split('_')[1]));
        }
    }
    class heroListComparer : IComparer<GameObject>
    {
        public int Compare(GameObject x, GameObject y)
        {
            return int.Parse(x.name).CompareTo(int.Parse(y.name));
        }
    }
    class hero2listComparer : IComparer<Hero>
    {
        public int Compare(Hero x, Hero y)
        {
            return x.nr.CompareTo(y.nr);
        }
    }
    class enemylistComparer : IComparer<Enemy>
    {
        public int Compare(Enemy x, Enemy y)
        {
            return x.nr.CompareTo(y.nr);
        }
    }
    class weaponlistComparer : IComparer<Weapon>
    {
        public int Compare(Weapon x, Weapon y)
        {
            return x.nr.CompareTo(y.nr);
        }
    }
    public BannerView bannerView;

    public bool bannerVisible = false;



    void Start()
    {
        // When a scene reload brings a second copy, that copy finds two handlers and destroys
        // itself before loading anything.
        int numHandlers = FindObjectsOfType<levelHandler>().Length;
        if (numHandlers == 1)
            DontDestroyOnLoad(gameObject);
        else
        {
            Destroy(gameObject);
            return;
        }
        TextAsset[] list = Resources.LoadAll<TextAsset>("Maps");

        levelsFile = list.ToList();
        levelsFile.Sort(new listComparer());

        if (rdy) return;
        // instance must be set before the loaders run, because they add to instance's lists.
        instance = this;
        LoadLevels();
        LoadHeroes();
        LoadEnemies();
        LoadWeapons();
        rdy = true;
        GameObject g = GameObject.Find("Levels");
        // Lets the level panel build itself once the levels exist, if that panel is in the scene.
        if (g != null) g.GetComponent<LevelChoicePanel>().init();
        Debug.Log("adasdASDasdAD");
        RequestBanner();
    }

    private void RequestBanner()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";
        MobileAds.Initialize("ca-app-pub-0000000000000000~0000000000");
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);



        AdRequest request = new AdRequest.Builder().Build();

        bannerView.OnAdLoaded += (object sender, EventArgs args) => {
            // bannerVisible turns true only once the ad has loaded.
            bannerVisible = true;
        };
        bannerView.LoadAd(request);

    }

    void LoadLevels()
    {
        foreach (TextAsset b in levelsFile)
        {
            GetMapFromFile(b);
        }

        // There is one Level per map file, so maxLevel equals the file count.
        maxLevel = levels.Count;
    }

    void GetMapFromFile(TextAsset ta)
    {


        string[] lines = ta.text.Split('\r');
        // Splits the header on commas and newlines, and each piece keeps only the text after its
        // last '\n'. The first two values are width and height.
        string[] metadata = lines[0].Split(new string[] { ",", "\n" }, StringSplitOptions.None);
        for (int i = 0; i < metadata.Length; i++)
        {
            string[] a = metadata[i].Split('\n');
            metadata[i] = a[a.Length - 1];
        };

        int width = int.Parse(metadata[0]);
        int height = int.Parse(metadata[1]);

        int spaces = 0;

        int[,] sym = new int[width, height];

        Vector2 entry = new Vector2(1, 1);

        for (int i = 0; i < height; i++)
        {
            // Rows are read bottom-up. For height 3, i=0 reads lines[3] and i=2 reads lines[1], so
            // the first row in the file becomes y = height-1. A leading '\n' on a cell is
            // whitespace that int.Parse accepts.
            string[] lineSplit = lines[height - i].Split(',');
            for (int j = 0; j < width; j++)
            {
                sym[j, i] = int.Parse(lineSplit[j]);
                // Cells holding 2 are counted. A 6 marks the entry, with the last one scanned
                // winning; if there is none, the entry stays at (1,1).
                spaces = (sym[j, i] == 2) ? spaces + 1 : spaces;
                if (sym[j, i] == 6)
                {
                    entry = new Vector2(j, i);
                }
            }
        }

        // The level number is the part of the name after the underscore. The count is passed
        // whole, as a third and as two thirds, so 9 cells give 3 and 6.
        Level l = new Level(int.Parse(ta.name.Split('_')[1]), ta.name, (spaces) / 3f, (spaces / 3f) * 2, spaces, width, height, sym, entry);

        levels.Add(l);

    }
    public static string RemoveSpecialCharacters(string str)
    {
        // Drops every character that is not a letter, digit, underscore, comma or period.
        return Regex.Replace(str, "[^a-zA-Z0-9_,.]+", string.Empty, RegexOptions.Compiled);


    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            // Pressing R sets the saved totals to 150 stars and 5000 gold.
            PlayerPrefsHandler.SetOverallStars(150);
            PlayerPrefsHandler.SetOverallGold(5000);
        }
    }
    public void setLevel(int i)
    {
        currentLevel = i;

        // Restores the time scale before the reload, and destroys the gameplay banner when a
        // GamePlayManager exists.
        Time.timeScale = 1;
        if (GamePlayManager.instance)
        {
            GamePlayManager.instance.bannerAd.Destroy();
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene("level");
    }
    public void resetLevel()
    {
        Time.timeScale = 1;
        GamePlayManager.instance.bannerAd.Destroy();
        UnityEngine.SceneManagement.SceneManager.LoadScene("level");
    }
    public void nextLevel()
    {
        // Advances the index kept on this persistent object, then reloads the same way setLevel
        // does.
        currentLevel++;
        Time.timeScale = 1;
        if (GamePlayManager.instance)
        {
            GamePlayManager.instance.bannerAd.Destroy();
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene("level");
    }
}
