// The player's scenes: built in code as Unity's scene files would hold them (objects, components,
// values and the wiring of every button), plus the hero and weapon prefabs kept in Resources.
using System.Collections.Generic;
using Assets.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        // Each name maps to a builder. The two editor scenes share Editor and differ only in the
        // flag, and the prefabs are built through the host after registration.
        Host.RegisterScene("menu", Menu);
        Host.RegisterScene("level", Level);
        Host.RegisterScene("levelEditor", () => Editor(false));
        Host.RegisterScene("levelGenerator", () => Editor(true));
        Host.RegisterScene("Benchmark03", Benchmark03);
        Host.Build(Prefabs);
    }

    private static int Rows(string settings)
    {
        // Counts the pieces between '\r' characters. "a\r\nb\r\nc" gives 3, and a file ending in
        // "\r\n" adds an empty piece, giving 4.
        return Resources.Load<TextAsset>(settings).text.Split('\r').Length;
    }

    private static void Prefabs()
    {
        // Prefab i uses sprite "Hero/i" and is registered as "Hero/Prefabs/i", counting from 1.
        // Each hero has a 0.8 collider, a PlayerController, a Gun firing every 0.3, an Animator
        // and a Rigidbody2D.
        for (int i = 1; i <= Rows("Hero/settings"); i++)
        {
            GameObject hero = Sprite(null, "Hero/" + i, 0.8f);
            hero.AddComponent<PlayerController>();
            hero.AddComponent<Gun>().interval = 0.3f;
            hero.AddComponent<Animator>();
            hero.AddComponent<Rigidbody2D>();
            Resources.RegisterPrefab("Hero/Prefabs/" + i, hero);
        }
        // Weapon prefabs follow the same numbering, with a 0.3 collider, a FireBall and a
        // Rigidbody2D.
        for (int i = 1; i <= Rows("Weapon/settings"); i++)
        {
            GameObject ball = Sprite(null, "Weapon/" + i, 0.3f);
            ball.AddComponent<FireBall>();
            ball.AddComponent<Rigidbody2D>();
            Resources.RegisterPrefab("Weapon/Prefabs/" + i, ball);
        }
    }

    // ---- building blocks ----

    private static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before activation, so the active flag applies to the object already
        // placed in its hierarchy.
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    private static GameObject UI(string name, Transform parent, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        // UI objects get their RectTransform here; plain objects from Obj do not.
        go.AddComponent<RectTransform>();
        return go;
    }

    private static GameObject Canvas(string name, bool enabled = true, bool active = true)
    {
        GameObject go = UI(name, null, active);
        // The two hidden states differ: Canvas(name, false) keeps the object active with its
        // Canvas component off, while Canvas(name, true, false) makes the whole object inactive.
        // ScreenDump skips both.
        go.AddComponent<Canvas>().enabled = enabled;
        return go;
    }

    private static Button Button(string name, Transform parent, UnityAction handler = null)
    {
        var button = UI(name, parent).AddComponent<Button>();
        // The listener is persistent, as one saved in a scene file would be. With a null handler
        // the button has no listener, like Tutorial's Next and Skip.
        if (handler != null) button.onClick.AddPersistentListener(handler);
        return button;
    }

    private static Text Text(string name, Transform parent, string text = "")
    {
        var label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static TextMeshProUGUI Tmp(string name, Transform parent, string text = "")
    {
        var label = UI(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static Image Image(string name, Transform parent)
    {
        return UI(name, parent).AddComponent<Image>();
    }

    private static GameObject Sprite(string name, string sprite, float size, string tag = "Untagged")
    {
        // A null name becomes "Sprite", so every hero and weapon prefab carries that name.
        var go = new GameObject(name ?? "Sprite");
        go.tag = tag;
        go.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(sprite);
        // A size of zero or less adds no Collider2D. ScreenDump's picture then draws such sprites
        // (floors, tiles, the indicator) under collider sprites.
        if (size > 0) go.AddComponent<Collider2D>().size = new Vector2(size, size);
        return go;
    }

    private static GameObject Camera(Vector3 position, float size)
    {
        GameObject go = Obj("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = position;
        go.AddComponent<Camera>().orthographicSize = size;
        // Every scene built with Camera also gets an EventSystem object, which Player's click and
        // hover go through.
        Obj("EventSystem").AddComponent<EventSystem>();
        return go;
    }

    private static GameObject LevelMenu(UnityAction onChoice)
    {
        // Starts with its Canvas disabled. The hierarchy is LevelMenu/Scroll/Viewport/Levels, with
        // Gold and Stars texts directly under the canvas.
        GameObject menu = Canvas("LevelMenu", false);
        Transform viewport = UI("Viewport", UI("Scroll", menu.transform).transform).transform;
        GameObject levels = UI("Levels", viewport);
        levels.AddComponent<GridLayoutGroup>().cellSize = new Vector2(200, 200);
        var panel = levels.AddComponent<LevelChoicePanel>();
        panel.overallGold = Text("Gold", menu.transform);
        panel.overallStars = Text("Stars", menu.transform);

        // The template has no parent and becomes an asset through Host.MakeAsset. Its persistent
        // onChoice listener, number label and three star images are set before that.
        GameObject template = UI("LevelButton", null);
        template.AddComponent<Button>().onClick.AddPersistentListener(onChoice);
        var levelButton = template.AddComponent<LevelButton>();
        Tmp("Number", template.transform);
        levelButton.star1 = Image("Star1", template.transform);
        levelButton.star2 = Image("Star2", template.transform);
        levelButton.star3 = Image("Star3", template.transform);
        panel.levelPrefab = Host.MakeAsset(template);
        return menu;
    }

    private static Settings SettingsPanel()
    {
        // The settings canvas is enabled, but its object is inactive.
        var settings = Canvas("Settings", true, false).AddComponent<Settings>();
        Transform t = settings.transform;
        settings.placeholder = Tmp("Placeholder", t, "Enter name...");
        settings.nameInput = UI("Name", t).AddComponent<TMP_InputField>();
        settings.musicSlider = UI("Music", t).AddComponent<Slider>();
        // The slider's handler is persistent, so a "slide" command reaches OnMusicSliderChange
        // through onValueChanged.
        settings.musicSlider.onValueChanged.AddPersistentListener(settings.OnMusicSliderChange);
        settings.musicPercentageText = Tmp("MusicText", t, "Music 100%");
        Button("Save", t, settings.OnSaveButton);
        Button("Cancel", t, settings.OnCancelButton);
        Button("Reset", t, settings.ResetAllData);
        return settings;
    }

    // ---- scenes ----

    private static void Menu()
    {
        // Only MainMenu is visible at start. LevelMenu and Shop have disabled canvases, while
        // Tutorial, NameManager and Settings are inactive objects.
        Camera(new Vector3(0, 0, -10), 5);
        Obj("LevelHandler").AddComponent<levelHandler>();
        var gm = Obj("GameManager").AddComponent<GameManager>();

        GameObject main = Canvas("MainMenu");
        gm.mainMenu = main.GetComponent<Canvas>();
        Button("Play", main.transform, gm.OnClickPlayButton);
        Button("Shop", main.transform, gm.OnShopButton);
        Button("Settings", main.transform, gm.OnSettingsButton);
        Button("Quit", main.transform, gm.OnQuitButton);
        Button("Facebook", main.transform, gm.OnFacebookButton);

        gm.levelMenu = LevelMenu(gm.OnLevelChoiceClick).GetComponent<Canvas>();

        GameObject shopCanvas = Canvas("Shop", false);
        gm.shopUI = shopCanvas.GetComponent<Canvas>();
        var shop = shopCanvas.AddComponent<Shop>();
        shop.overallGold = Text("Gold", shopCanvas.transform);
        shop.overallStars = Text("Stars", shopCanvas.transform);
        // The card list starts inactive under the Shop canvas.
        shop.list = UI("List", shopCanvas.transform, false);
        GameObject cards = UI("Cards", shop.list.transform);
        cards.AddComponent<GridLayoutGroup>().spacing = new Vector2(20, 0);
        shop.listParent = cards.transform;
        // Each card is an asset template with one TMP label per listed name.
        shop.heroPosition = Card("HeroCard", "Price", "Speed", "Power", "HP");
        shop.weaponPosition = Card("WeaponCard", "Price", "Ammo", "Power", "Speed");
        Button("Heroes", shopCanvas.transform, shop.HeroButton);
        Button("Weapons", shopCanvas.transform, shop.WeaponButton);
        Button("Levels", shopCanvas.transform, gm.OnLevelMenuButton);

        var tutorial = Canvas("Tutorial", true, false).AddComponent<Tutorial>();
        tutorial.img = Image("Slide", tutorial.transform);
        tutorial.nextButton = Button("Next", tutorial.transform);
        tutorial.skipButton = Button("Skip", tutorial.transform);
        gm.tutorial = tutorial.gameObject;

        var names = Canvas("NameManager", true, false).AddComponent<nameHandler>();
        Tmp("Prompt", names.transform, "Your name:");
        names.inputName = Tmp("Name", names.transform);
        Button("Ok", names.transform, names.OnOkButton);
        gm.nameManager = names.gameObject;

        gm.settingsMenu = SettingsPanel().gameObject;
    }

    private static GameObject Card(string name, params string[] texts)
    {
        GameObject card = UI(name, null);
        card.AddComponent<Image>();
        foreach (string text in texts) Tmp(text, card.transform);
        // The Buy button's caption is a Text child, which ScreenDump shows as "[Buy: Buy]" rather
        // than as a separate line.
        Text("Label", Button("Buy", card.transform).transform, "Buy");
        return Host.MakeAsset(card);
    }

    private static void Level()
    {
        Camera(new Vector3(7.5f, 4.5f, -10), 6);

        var grid = Obj("Grid").AddComponent<Grid>();
        grid.gridSize = 1;
        // The index is the map code: 1 Wall, 2 Coin, 3 Exit, 4 Ammo, 5 Floor, 7 Enemy, 8 Boots, 9
        // Clock, 10 Surprise, 11 Berserk. Codes 0 and 6 stay null.
        string[] names = { null, "Wall", "Coin", "Exit", "Ammo", "Floor", null, "Enemy", "Boots", "Clock", "Surprise", "Berserk" };
        for (int code = 0; code < names.Length; code++)
        {
            if (names[code] == null)
            {
                // Nulls are added too, so each template's position in grid.objects follows its
                // code's position in the list.
                grid.objects.Add(null);
                continue;
            }
            // Wall, Exit and Floor stay untagged; every other template is tagged with its name,
            // such as "Coin" for code 2.
            string tag = code == 1 || code == 3 || code == 5 ? "Untagged" : names[code];
            // Floor gets no collider; Wall gets 1, Enemy 0.8 and every other template 0.5. For
            // example, code 4 gives tag "Ammo" with size 0.5.
            float size = code == 5 ? 0 : code == 1 ? 1f : code == 7 ? 0.8f : 0.5f;
            GameObject template = Sprite(names[code], "Editor/" + code, size, tag);
            if (code == 7)
            {
                var enemy = template.AddComponent<enemyHandler>();
                template.AddComponent<Rigidbody2D>();
                // The enemy's "nr" child holds a TextMesh, which ScreenDump lists as world text at
                // the enemy's cell.
                enemy.nr = Obj("nr", template.transform).AddComponent<TextMesh>();
            }
            grid.objects.Add(Host.MakeAsset(template));
        }
        // The indicator reuses sprite "Editor/3", with size 0 and so no collider.
        grid.indicatorPrefab = Host.MakeAsset(Sprite("Indicator", "Editor/3", 0));

        var gm = Obj("GamePlayManager").AddComponent<GamePlayManager>();

        GameObject play = Canvas("PlayUI");
        gm.playUI = play.GetComponent<Canvas>();
        var ui = play.AddComponent<UIAccess>();
        ui.pointText = Text("Points", play.transform, "0");
        ui.time = Text("Time", play.transform, "0.00");
        ui.livesText = Text("Lives", play.transform, "3");
        ui.ammoText = Text("Ammo", play.transform);
        Button("Pause", play.transform, gm.OnPauseButton);
        Button("Settings", play.transform, gm.OnSettingsButton);
        UI("Up", play.transform).AddComponent<arrowUp>();
        UI("Down", play.transform).AddComponent<arrowDown>();
        UI("Left", play.transform).AddComponent<arrowLeft>();
        UI("Right", play.transform).AddComponent<arrowRight>();
        UI("Fire", play.transform).AddComponent<GunMobile>();
        UI("Swipe", play.transform).AddComponent<Swipe>();

        // Before the other "Levels" objects, so that GameObject.Find("Levels") finds the panel.
        gm.levelMenu = LevelMenu(gm.OnLevelChoiceClick).GetComponent<Canvas>();

        // The pause menu starts with its Canvas disabled.
        GameObject pause = Canvas("PauseMenu", false);
        gm.pauseMenu = pause.GetComponent<Canvas>();
        Button("Resume", pause.transform, gm.OnReturnGame);
        Button("Restart", pause.transform, gm.OnResetLevelButton);
        Button("Levels", pause.transform, gm.OnLevelMenuButton);
        Button("Quit", pause.transform, gm.OnQuitButton);
        Button("Facebook", pause.transform, gm.OnFacebookButton);

        GameObject complete = Canvas("LevelComplete", false);
        gm.levelComplete = complete.GetComponent<Canvas>();
        var lc = complete.AddComponent<LevelCompleteHandler>();
        Transform c = complete.transform;
        lc.levelNameText = Tmp("LevelName", c);
        lc.star1 = Image("Star1", c);
        lc.star2 = Image("Star2", c);
        lc.star3 = Image("Star3", c);
        lc.time = Text("Time", c);
        lc.points = Text("Points", c);
        lc.homeButton = Button("Home", c, lc.homeButtonHandler);
        lc.resetButton = Button("Reset", c, lc.resetButtonHandler);
        lc.levelsButton = Button("Levels", c, lc.levelsButtonHandler);
        lc.nextLevelButton = Button("Next", c, lc.nextLevelButtonHandler);

        // GameOver is an inactive object, and its Video button starts non-interactable. "show"
        // then marks it "(disabled)", and "click" only prints that it is not interactable.
        GameObject over = Canvas("GameOver", true, false);
        gm.gameOverCan = over;
        var go = over.AddComponent<GameOverHandler>();
        go.videoButton = Button("Video", over.transform, go.OnVideoButton);
        go.videoButton.interactable = false;
        Button("Restart", over.transform, go.OnResetButton);
        Button("Levels", over.transform, go.OnLevelMenuButton);

        gm.settingsMenu = SettingsPanel().gameObject;

        GameObject info = Canvas("TextInfo");
        var infoHandler = info.AddComponent<TextInfoHandler>();
        // The info label is built without a parent and only kept as the handler's prefab.
        GameObject label = UI("Info", null);
        label.AddComponent<TextMeshProUGUI>();
        label.AddComponent<TextInfoObject>();
        infoHandler.prefab = Host.MakeAsset(label);
    }

    private static void Editor(bool generator)
    {
        GameObject camera = Camera(new Vector3(0, 0, -10), 8);
        // The editor camera's panning starts disabled.
        camera.AddComponent<CameraController>().enabled = false;

        GameObject setup = Canvas("Setup");
        InputField width = UI("Width", setup.transform).AddComponent<InputField>();
        InputField height = UI("Height", setup.transform).AddComponent<InputField>();
        GameObject tools = Canvas("Tools");
        GameObject pickers = UI("Pickers", tools.transform);

        // The tile is tagged "base" with sprite "Editor/5" and no collider. The picker template
        // carries an Image and both picker scripts.
        GameObject tile = Sprite("Tile", "Editor/5", 0, "base");
        GameObject picker = UI("Picker", null);
        picker.AddComponent<Image>();
        picker.AddComponent<PickerController>();
        picker.AddComponent<OnMousePicker>();
        Host.MakeAsset(tile);
        Host.MakeAsset(picker);

        // MainController and MainControllerGenerator hold the same fields and handlers.
        Component main = generator ? Obj("MainControllerGenerator").AddComponent<MainControllerGenerator>()
            : (Component)Obj("MainController").AddComponent<MainController>();
        var values = new Dictionary<string, object>
        {
            ["cc"] = camera, ["ifx"] = width, ["ify"] = height, ["setUp"] = setup.GetComponent<Canvas>(),
            ["prefabTile"] = tile, ["pickerParent"] = pickers, ["pickerPrefab"] = picker
        };
        // Each key must be the exact name of a public instance field on the chosen controller.
        // Otherwise GetField returns null and the call throws while the scene is built.
        foreach (var value in values) main.GetType().GetField(value.Key).SetValue(main, value.Value);
        Button("Start", setup.transform, Handler(main, "OnStartClick"));
        Button("Save", tools.transform, Handler(main, "SaveLevel"));
        Button("Reset", tools.transform, Handler(main, "ResetLevel"));
    }

    private static UnityAction Handler(Component target, string method)
    {
        // Binds by method name on the target instance. The method must fit UnityAction (no
        // parameters, void return), or CreateDelegate throws ArgumentException.
        return (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, method);
    }

    private static void Benchmark03()
    {
        Camera(new Vector3(0, 0, -10), 5);
        // The benchmark object is given SpawnType 0 before it first runs.
        Obj("Benchmark").AddComponent<TMPro.Examples.Benchmark03>().SpawnType = 0;
    }
}
