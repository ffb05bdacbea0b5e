/*
 * Builds the shop list of heroes or weapons from CSV text assets and sprites in Resources. Parsed
 * entries are cached on levelHandler's lists, so later openings skip parsing. HeroButton or
 * WeaponButton must run first, because they load the local sprite lists that the rebuild methods
 * index. Each rebuild replaces every row under listParent with a prefab row whose button depends
 * on stars, ownership and the current selection. Buying spends gold through PlayerPrefsHandler,
 * and both buying and selecting end in a full rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Helper;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    public static Shop instance;
    public GameObject list;
    public Text overallGold;
    public Text overallStars;
    public GameObject heroPosition;
    public GameObject weaponPosition;
    public Transform listParent;
    private List<Sprite> heroListLocal = new List<Sprite>();
    private List<Sprite> weaponListLocal = new List<Sprite>();
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        // Each time the shop starts, it makes the same PlayerPrefsHandler call that a purchase
        // makes, for hero number 1.
        PlayerPrefsHandler.SetNewHero(1);
        
        overallGold.text = PlayerPrefsHandler.GetOverallGold().ToString();
        overallStars.text = PlayerPrefsHandler.GetOverallStars().ToString();
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    private int FindPosOnSpriteList(int nr)
    {
        // Every sprite name must parse as an integer, or int.Parse throws. If no name matches, -1
        // comes back and the sprite lookup in CleanAllHero throws.
        return heroListLocal.FindIndex(o => int.Parse(o.name) == nr);
    }
    private int FindPosOnSpriteListW(int nr)
    {
        return weaponListLocal.FindIndex(o => int.Parse(o.name) == nr);
    }

    public class listComparer : IComparer<Hero>
    {
        public int Compare(Hero x, Hero y)
        {
            return x.nr.CompareTo(y.nr);
        }
    }
    public void HeroButton()
    {
        heroListLocal = Resources.LoadAll<Sprite>("Hero").ToList();
        var settings = Resources.Load<TextAsset>("Hero/settings");
        // Splitting on carriage returns and then stripping line feeds handles CRLF line ends.
        // Every line, including the last, must hold six comma fields, since an empty line fails
        // int.Parse.
        string[] lines = settings.text.Split('\r');
        if (levelHandler.instance.heroList.Count == 0)
        {
            foreach (var line in lines)
            {
                var l = line.Replace("\n", string.Empty);
                var row = l.Split(',');
                
                // Only the third field is a float, and it is parsed with the invariant culture, so
                // 1.5 reads the same under any device locale.
                var hero = new Hero(int.Parse(row[0]), int.Parse(row[1]), float.Parse(row[2], CultureInfo.InvariantCulture), int.Parse(row[3]), int.Parse(row[4]), int.Parse(row[5]));
                hero.owned = PlayerPrefsHandler.GetOwnedHero(hero.nr);
                levelHandler.instance.heroList.Add(hero);

            }
        }
        // Sorts by nr on every opening, so rows appear in number order whatever the order of the
        // file.
        levelHandler.instance.heroList.Sort(new listComparer());
        CleanAllHero();
        var grid = listParent.GetComponent<GridLayoutGroup>();
        // Widens the content to fit the scroll row. With 5 sprites, a cell width of 200 and
        // spacing of 20, the right edge is 4 * 220 = 880. The width counts sprites, not heroes.
        listParent.GetComponent<RectTransform>().offsetMax = new Vector2((heroListLocal.Count - 1) * (grid.cellSize.x + grid.spacing.x), listParent.GetComponent<RectTransform>().offsetMax.y);
        list.SetActive(true);
    }

    public void CleanAllHero()
    {
        // Destroy takes effect at the end of the frame, so iterating the children while destroying
        // them is fine.
        foreach (Transform child in listParent)
            Destroy(child.gameObject);
        foreach (var h in levelHandler.instance.heroList)
        {
            // The prefab's children must be in this order: price, speed, power and hp texts, then
            // the button at index 4.
            var go = Instantiate(heroPosition);
            go.GetComponent<Image>().sprite = heroListLocal[FindPosOnSpriteList(h.nr)];
            go.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = h.price.ToString();
            go.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = "SPEED:" +h.speed.ToString();
            go.transform.GetChild(2).gameObject.GetComponent<TextMeshProUGUI>().text = "POWER:" + h.strength.ToString();
            go.transform.GetChild(3).gameObject.GetComponent<TextMeshProUGUI>().text = "HP:" + h.hp.ToString();
            // Each row's button is set by later checks overriding earlier ones. It starts as buy,
            // becomes disabled with a star count if stars fall short, becomes Select (enabled,
            // with its listener replaced) if owned, and becomes a disabled Selected if current.
            go.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => OnBuyButtonClick(h));

            if (PlayerPrefsHandler.GetOverallStars() < h.starsReq)
            {
                    go.transform.GetChild(4).GetComponent<Button>().interactable = false;
                    go.transform.GetChild(4).GetComponentInChildren<Text>().text = "Need " + h.starsReq +" stars";
            }

            // Hero rows read the cached owned flag, while weapon rows below ask PlayerPrefsHandler
            // directly.
            if (h.owned)
            {
                go.transform.GetChild(4).GetComponentInChildren<Text>().text = "Select";
                go.transform.GetChild(4).GetComponent<Button>().interactable = true;
                go.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
                go.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => OnSelectButtonClick(h));
            }

            if (h.nr == PlayerPrefsHandler.GetCurrentHero())
            {
                go.transform.GetChild(4).GetComponentInChildren<Text>().text = "Selected";
                go.transform.GetChild(4).GetComponent<Button>().interactable =false;

            }


            go.transform.SetParent(listParent);
        }
    }
    public void CleanAllWeapons()
    {
        foreach (Transform child in listParent)
            Destroy(child.gameObject);
        foreach (var weapon in levelHandler.instance.weaponList)
        {
            var go = Instantiate(weaponPosition);
            go.GetComponent<Image>().sprite = weaponListLocal[FindPosOnSpriteListW(weapon.nr)];
            go.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = weapon.price.ToString();
            go.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = "AMMO:" +weapon.ammoMax.ToString();
            go.transform.GetChild(2).gameObject.GetComponent<TextMeshProUGUI>().text = "POWER:" + weapon.power.ToString();
            go.transform.GetChild(3).gameObject.GetComponent<TextMeshProUGUI>().text = "SPEED:" + weapon.speed.ToString();
            go.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => OnBuyButtonClick(weapon));

            if (PlayerPrefsHandler.GetOverallStars() < weapon.starsReq)
            {
                    go.transform.GetChild(4).GetComponent<Button>().interactable = false;
                    go.transform.GetChild(4).GetComponentInChildren<Text>().text = "Need " + weapon.starsReq +" stars";
            }
            if (PlayerPrefsHandler.GetOwnedWeapon(weapon.nr))
            {
                go.transform.GetChild(4).GetComponentInChildren<Text>().text = "Select";
                go.transform.GetChild(4).GetComponent<Button>().interactable = true;
                go.transform.GetChild(4).GetComponent<Button>().onClick.RemoveAllListeners();
                go.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => OnSelectButtonClick(weapon));
            }

            if (weapon.nr == PlayerPrefsHandler.GetCurrentWeapon())
            {
                go.transform.GetChild(4).GetComponentInChildren<Text>().text = "Selected";
                go.transform.GetChild(4).GetComponent<Button>().interactable =false;

            }
            go.transform.SetParent(listParent);
        }
    }
    public void OnBuyButtonClick(Hero hero)
    {
        // Stars are not checked here; the button disabled in CleanAllHero covers that. With 100
        // gold and a price of 100, the purchase goes through and leaves 0.
        if (PlayerPrefsHandler.GetOverallGold() >= hero.price)
        {
            PlayerPrefsHandler.SetNewHero(hero.nr);
            PlayerPrefsHandler.SetOverallGold(PlayerPrefsHandler.GetOverallGold() - hero.price);
            overallGold.text = PlayerPrefsHandler.GetOverallGold().ToString();
            // Setting the flag makes the rebuilt row show Select, because hero rows read this
            // flag.
            hero.owned = true;
            CleanAllHero();
        }
    }

    public void OnSelectButtonClick(Hero h)
    {
        PlayerPrefsHandler.SetCurrentHero(h.nr);
        CleanAllHero();

    }
    public void OnBuyButtonClick(Weapon weapon)
    {
        if (PlayerPrefsHandler.GetOverallGold() >= weapon.price)
        {
            PlayerPrefsHandler.SetNewWeapon(weapon.nr);
            PlayerPrefsHandler.SetOverallGold(PlayerPrefsHandler.GetOverallGold() - weapon.price);
            overallGold.text = PlayerPrefsHandler.GetOverallGold().ToString();
            weapon.owned = true;
            CleanAllWeapons();
        }
    }
    public void OnSelectButtonClick(Weapon weapon)
    {
        PlayerPrefsHandler.SetCurrentWeapon(weapon.nr);
        CleanAllWeapons();

    }
    public void WeaponButton()
    {
        weaponListLocal = Resources.LoadAll<Sprite>("Weapon").ToList();
        var settings = Resources.Load<TextAsset>("Weapon/settings");
        // Same row format as the hero file, except all six fields are integers.
        string[] lines = settings.text.Split('\r');
        if (levelHandler.instance.weaponList.Count == 0)
        {
            foreach (var line in lines)
            {
                var l = line.Replace("\n", string.Empty);
                var row = l.Split(',');

                var weapon = new Weapon(int.Parse(row[0]), int.Parse(row[1]), int.Parse(row[2]), int.Parse(row[3]), int.Parse(row[4]), int.Parse(row[5]));
                weapon.owned = PlayerPrefsHandler.GetOwnedWeapon(weapon.nr);
                levelHandler.instance.weaponList.Add(weapon);

            }
        }
        levelHandler.instance.weaponList.Sort(new weaponlistComparer());
        CleanAllWeapons();
        var grid = listParent.GetComponent<GridLayoutGroup>();
        // Same width rule as heroes, based on the count of weapon sprites.
        listParent.GetComponent<RectTransform>().offsetMax = new Vector2((weaponListLocal.Count - 1) * (grid.cellSize.x + grid.spacing.x), listParent.GetComponent<RectTransform>().offsetMax.y);
        list.SetActive(true);
    }
}

internal class weaponlistComparer : IComparer<Weapon>
{
    public int Compare(Weapon x, Weapon y)
    {
        return x.nr.CompareTo(y.nr);
    }
}
