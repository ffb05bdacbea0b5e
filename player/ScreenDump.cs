// The player's text screen: what the enabled canvases show, the GUI boxes of the last frame, the
// texts placed in the world and a character picture of the sprites.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class ScreenDump
{
    private static IEnumerable<GameObject> Roots()
    {
        // Roots are the parentless transforms, in the order the lookup returns them, which sets
        // the order of "show".
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);
    }

    private static bool OnCanvas(GameObject go)
    {
        return go.GetComponent<Canvas>() is Canvas c && c.enabled;
    }

    /// <summary>Active objects under enabled canvases, in screen order, with their depth.</summary>
    private static List<(GameObject go, int depth)> Reachable()
    {
        var found = new List<(GameObject, int)>();
        // A walk starts only at a root whose own Canvas is enabled. Walk stops at any inactive
        // object or disabled nested canvas, so every object reached has only active ancestors.
        foreach (GameObject root in Roots().Where(OnCanvas)) Walk(root, 0, found);
        return found;
    }

    private static void Walk(GameObject go, int depth, List<(GameObject, int)> found)
    {
        if (!go.activeSelf || (go.GetComponent<Canvas>() is Canvas c && !c.enabled)) return;
        found.Add((go, depth));
        // Depth-first, children in index order: a parent is listed before its children.
        for (int i = 0; i < go.transform.childCount; i++) Walk(go.transform.GetChild(i).gameObject, depth + 1, found);
    }

    private static string Label(GameObject go, List<(GameObject go, int depth)> all)
    {
        var same = all.Where(e => e.go.name == go.name).ToList();
        // A name seen once is used as it is. Repeated names are numbered from 1 in walk order
        // among reachable objects only: two reachable "Levels" become "Levels#1" and "Levels#2",
        // and a hidden third does not count.
        return same.Count < 2 ? go.name : go.name + "#" + (same.FindIndex(e => e.go == go) + 1);
    }

    /// <summary>NAME or NAME#K: the object of that name (the K-th) that a user can reach.</summary>
    public static GameObject Find(string label)
    {
        // The first reachable object whose label matches is returned. The same label can point
        // elsewhere after the screen changes, and a miss throws ArgumentException, which Execute
        // prints.
        GameObject found = Reachable().Select(e => e.go).FirstOrDefault(g => Label(g, Reachable()) == label);
        if (found == null) throw new ArgumentException("no object " + label + " on screen");
        return found;
    }

    private static string Content(GameObject go, string label)
    {
        if (go.GetComponent<Button>() is Button b)
        {
            // The caption is the first Text found from the button down, else the first TMP_Text. A
            // button without one shows as "[Video] (disabled)".
            string caption = go.GetComponentInChildren<Text>()?.text ?? go.GetComponentInChildren<TMP_Text>()?.text;
            return "[" + label + (caption == null ? "" : ": " + caption) + "]" + (b.interactable ? "" : " (disabled)");
        }
        // A text directly under a button is skipped, since the button line already shows it.
        bool onButton = go.transform.parent != null && go.transform.parent.GetComponent<Button>() != null;
        if (onButton && (go.GetComponent<Text>() != null || go.GetComponent<TMP_Text>() != null)) return null;
        // Inputs are checked before plain texts, then sliders, then images. The first match
        // decides the line.
        if (go.GetComponent<InputField>() is InputField f) return label + ": [input \"" + f.text + "\"]";
        if (go.GetComponent<TMP_InputField>() is TMP_InputField tf) return label + ": [input \"" + tf.text + "\"]";
        if (go.GetComponent<Slider>() is Slider s) return label + ": [slider " + s.value + "]";
        if (go.GetComponent<Text>() is Text t) return label + ": \"" + t.text + "\"";
        if (go.GetComponent<TMP_Text>() is TMP_Text tmp) return label + ": \"" + tmp.text + "\"";
        // An image line adds the sprite name when there is one, and "(off)" when the component is
        // disabled.
        if (go.GetComponent<Image>() is Image img) return label + ": image" + (img.sprite == null ? "" : " " + img.sprite.name) + (img.enabled ? "" : " (off)");
        return null;
    }

    public static string Show()
    {
        var sb = new StringBuilder();
        var all = Reachable();
        foreach (var (go, depth) in all)
        {
            string content = Content(go, Label(go, all));
            // Each reachable root gets a header line even with no content; lines below it are
            // indented two spaces per depth.
            if (depth == 0) sb.AppendLine("== " + go.name + " ==");
            if (content != null) sb.AppendLine(new string(' ', 2 * depth) + content);
        }
        // Only GUI boxes with text are listed, with coordinates cut toward zero by the int cast.
        foreach (GUI.DrawnBox box in GUI.Drawn.Where(b => b.text != string.Empty))
            sb.AppendLine("gui box at (" + (int)box.rect.x + ", " + (int)box.rect.y + "): " + box.text);

        var worldTexts = UnityEngine.Object.FindObjectsOfType<TextMesh>().Select(t => (t.gameObject, t.text))
            .Concat(UnityEngine.Object.FindObjectsOfType<TextMeshPro>().Select(t => (t.gameObject, t.text)))
            .Select(t => Path(t.gameObject) + " \"" + t.text + "\" at " + Cell(t.gameObject.transform.position));
        // Identical lines merge into one with a count, so three equal texts at one cell print once
        // with "(x3)".
        foreach (var group in worldTexts.GroupBy(line => line))
            sb.AppendLine("text " + group.Key + (group.Count() > 1 ? " (x" + group.Count() + ")" : ""));
        Picture(sb);
        return sb.ToString();
    }

    private static string Path(GameObject go)
    {
        // Joins names with '/' from the root down to the object.
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }

    private static string Cell(Vector3 p)
    {
        // Floors each coordinate, so -0.5 gives -1 and 2.9 gives 2.
        return "(" + (int)Math.Floor(p.x) + ", " + (int)Math.Floor(p.y) + ")";
    }

    private static char Symbol(SpriteRenderer sr, Dictionary<string, char> legend, out string key)
    {
        // "(Clone)" is removed only for choosing a symbol; the legend key keeps the full name.
        string name = sr.gameObject.name.Replace("(Clone)", "");
        MonoBehaviour script = sr.GetComponent<MonoBehaviour>();
        // The key joins the name, the first MonoBehaviour's type and, for tiles, the sprite name.
        // Each distinct key gets its own symbol.
        key = sr.gameObject.name + (script != null ? " [" + script.GetType().Name + "]" : "") + (name == "Tile" && sr.sprite != null ? " sprite " + sr.sprite.name : "");
        if (legend.TryGetValue(key, out char known)) return known;
        var preferred = new List<char>();
        if (sr.GetComponent<PlayerController>() != null) preferred.Add('@');
        if (name == "Wall") preferred.Add('#');
        if (name == "Floor") preferred.Add('.');
        // A numeric tile sprite name below 36 picks from digits then letters, so "12" gives 'c'.
        if (name == "Tile" && sr.sprite != null && int.TryParse(sr.sprite.name, out int id) && id < 36) preferred.Add("0123456789abcdefghijklmnopqrstuvwxyz"[id]);
        if (name.Length > 0 && char.IsLetter(name[0])) preferred.AddRange(new[] { char.ToUpper(name[0]), char.ToLower(name[0]) });
        preferred.AddRange("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+*%&=");
        // The first candidate not yet in the legend wins. A Coin and then a Clock get 'C' and 'c'.
        char symbol = preferred.First(ch => !legend.ContainsValue(ch));
        legend[key] = symbol;
        return symbol;
    }

    /// <summary>One character a world cell, later objects over earlier ones, top row first.</summary>
    private static void Picture(StringBuilder sb)
    {
        // Moving bodies over pickups and walls, and those over plain tiles, as sorting layers would.
        var sprites = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.sprite != null)
            .OrderBy(s => s.GetComponent<Rigidbody2D>() != null ? 2 : s.GetComponent<Collider2D>() != null ? 1 : 0).ToList();
        // Without any sprite, no picture or legend is written.
        if (sprites.Count == 0) return;
        var cells = sprites.Select(s => (x: (int)Math.Floor(s.transform.position.x), y: (int)Math.Floor(s.transform.position.y))).ToList();
        int minX = cells.Min(c => c.x), maxX = cells.Max(c => c.x), minY = cells.Min(c => c.y), maxY = cells.Max(c => c.y);
        // The grid spans the bounding box of the cells: x from -1 to 3 and y from 0 to 2 give 3
        // rows by 5 columns.
        var grid = new char[maxY - minY + 1, maxX - minX + 1];
        var legend = new Dictionary<string, char>();
        var order = new List<string>();
        for (int i = 0; i < sprites.Count; i++)
        {
            char symbol = Symbol(sprites[i], legend, out string key);
            if (!order.Contains(key)) order.Add(key);
            // Later sprites overwrite earlier ones in the same cell. The sort is stable, so within
            // one layer the lookup's order decides.
            grid[cells[i].y - minY, cells[i].x - minX] = symbol;
        }
        sb.AppendLine("picture from (" + minX + ", " + minY + ") to (" + maxX + ", " + maxY + "):");
        // Rows go from the highest y down, each labelled with y padded to three characters; empty
        // cells print as spaces.
        for (int y = maxY; y >= minY; y--)
        {
            var row = new StringBuilder(y.ToString().PadLeft(3) + " ");
            for (int x = minX; x <= maxX; x++) row.Append(grid[y - minY, x - minX] == '\0' ? ' ' : grid[y - minY, x - minX]);
            sb.AppendLine(row.ToString());
        }
        // The legend follows the order in which each key was first drawn.
        foreach (string key in order) sb.AppendLine("  " + legend[key] + " " + key);
    }
}
