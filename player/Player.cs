// The player: the host's part that Unity's editor and runtime play for the game. It builds the
// scenes in code (Scenes.cs), drives frames on the engine stand-in and reads typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
    public static int Main(string[] args)
    {
        // Any argument other than "--prefs" and its value becomes the scene, so the last one wins:
        // "level --prefs p.txt" starts "level" with "p.txt". A trailing "--prefs" with no value is
        // taken as the scene name.
        string scene = "menu", prefs = "playerprefs.txt";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else scene = args[i];
        }
        Player player;
        // Only an ArgumentException from building the player is reported, as its message with exit
        // code 1. Any other exception leaves Main.
        try { player = new Player(scene, prefs); }
        catch (ArgumentException e)
        {
            Console.WriteLine(e.Message);
            return 1;
        }
        string line;
        // Reads commands until input ends or Execute returns false, which happens on "quit" or
        // once the host has asked to quit.
        while ((line = Console.ReadLine()) != null)
        {
            if (!player.Execute(line)) break;
        }
        return 0;
    }

    /// <summary>Starts the program at a scene, with saved values kept in the prefs file.</summary>
    public Player(string scene, string prefsFile)
    {
        // The host is reset first, then given the prefs file and the scenes, and only then
        // started. The single Step runs the starting scene's first frame, plus one more if that
        // frame loads a scene.
        Host.Reset();
        Host.PrefsFile = prefsFile;
        Scenes.Register();
        Host.Start(scene);
        Step(1);
    }

    /// <summary>Runs frames; a frame that loads a scene is followed by one more, so its Start runs.</summary>
    public void Step(int frames)
    {
        // Stops early once a quit is requested. Comparing the load counter around a frame adds the
        // extra frame, so Step(3) with a load in the second frame runs four frames.
        for (int i = 0; i < frames && !Host.QuitRequested; i++)
        {
            int loads = Host.SceneLoads;
            Host.Frame();
            if (Host.SceneLoads != loads) Host.Frame();
        }
    }

    /// <summary>Carries out one command line; false once the player should stop.</summary>
    public bool Execute(string line)
    {
        // Empty entries are dropped, so runs of spaces act as one separator. A blank line does
        // nothing and keeps the loop going.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        // arg is null when only the command word is given; "frames" reads that as 1.
        string arg = words.Length > 1 ? words[1] : null;
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "frames":
                    Step(arg == null ? 1 : int.Parse(arg));
                    break;
                case "key":
                    // Enum.Parse needs the exact KeyCode member name, as in "key LeftArrow 5". The
                    // key stays down for the given frames (default 1) and is then released.
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg);
                    Input.SetKey(key, true);
                    Step(words.Length > 2 ? int.Parse(words[2]) : 1);
                    Input.SetKey(key, false);
                    break;
                case "mouse":
                    // Only the position changes; no frame runs until a later command steps.
                    Input.mousePosition = new Vector3(Number(arg), Number(words[2]));
                    break;
                case "press":
                case "release":
                    // Press and release only set the button state and run no frame.
                    Input.SetMouseButton(words[0] == "press");
                    break;
                case "click":
                    Click(ScreenDump.Find(arg));
                    Step(1);
                    break;
                case "hover":
                case "leave":
                    GameObject target = ScreenDump.Find(arg);
                    var data = new PointerEventData(EventSystem.current);
                    // Each component on the target that handles pointer enter (for hover) or exit
                    // (for leave) is called through Host.Guard under a name like
                    // "TypeName.OnPointerEnter".
                    foreach (Component c in target.GetComponents<Component>())
                    {
                        if (words[0] == "hover" && c is IPointerEnterHandler enter) Host.Guard(c.GetType().Name + ".OnPointerEnter", () => enter.OnPointerEnter(data));
                        if (words[0] == "leave" && c is IPointerExitHandler exit) Host.Guard(c.GetType().Name + ".OnPointerExit", () => exit.OnPointerExit(data));
                    }
                    Step(1);
                    break;
                case "type":
                    // The text is every word after the label, joined by single spaces. "type Name
                    // Ann   Lee" sets "Ann Lee", and a missing text sets "".
                    SetText(ScreenDump.Find(arg), string.Join(" ", words.Skip(2)));
                    Step(1);
                    break;
                case "slide":
                    Slider slider = ScreenDump.Find(arg).GetComponent<Slider>();
                    // Listeners get slider.value as read back after the assignment, not the parsed
                    // number.
                    slider.value = Number(words[2]);
                    slider.onValueChanged.Invoke(slider.value);
                    Step(1);
                    break;
                case "seed":
                    // Only reseeds the random generator; no frame runs.
                    UnityEngine.Random.InitState(int.Parse(arg));
                    break;
                case "load":
                    // Step adds the frame after the load, so the new scene's Start runs within
                    // this command.
                    UnityEngine.SceneManagement.SceneManager.LoadScene(arg);
                    Step(1);
                    break;
                case "show":
                    Console.Write(ScreenDump.Show());
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException || e is NullReferenceException)
        {
            Console.WriteLine(e.Message);
        }
        // A command can make the host request a quit, and then Main's loop ends here.
        return !Host.QuitRequested;
    }

    private static float Number(string text)
    {
        // Invariant culture makes "12.5" parse the same on every locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static void Click(GameObject target)
    {
        // The target is selected even when its button turns out not to be interactable.
        EventSystem.current.SetSelectedGameObject(target);
        Button button = target.GetComponent<Button>();
        // A disabled button gets neither onClick nor the pointer click handlers. Objects with no
        // Button still get the click handlers.
        if (button != null && !button.interactable)
        {
            Console.WriteLine(target.name + " is not interactable");
            return;
        }
        // onClick listeners run before the IPointerClickHandler components.
        if (button != null) button.onClick.Invoke();
        var data = new PointerEventData(EventSystem.current);
        foreach (IPointerClickHandler handler in target.GetComponents<Component>().OfType<IPointerClickHandler>())
            Host.Guard(handler.GetType().Name + ".OnPointerClick", () => handler.OnPointerClick(data));
    }

    private static void SetText(GameObject target, string text)
    {
        // The first matching component wins: InputField, then TMP_InputField, then a
        // TextMeshProUGUI label. The InvalidOperationException is caught and printed by Execute.
        if (target.GetComponent<InputField>() is InputField field) field.text = text;
        else if (target.GetComponent<TMPro.TMP_InputField>() is TMPro.TMP_InputField tmpField) tmpField.text = text;
        else if (target.GetComponent<TMPro.TextMeshProUGUI>() is TMPro.TextMeshProUGUI label) label.text = text;
        else throw new InvalidOperationException(target.name + " takes no text");
    }
}
