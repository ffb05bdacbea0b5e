/*
 * Generates maze levels in the same tile editor and saves them as numbered map files. OnStartClick
 * builds the grid as the manual editor does, Generate carves a maze into a FieldType array, and a
 * random roll turns some open cells into pickups or enemies. Each cell's FieldType number then
 * selects its sprite. Mouse and touch painting work as in the manual editor, so a generated map
 * can be touched up. SaveLevel writes the next level_N.txt in Resources/Maps, grows the size by
 * two on every second save and calls nextOne to generate again.
 */
using Assets.Scripts;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainControllerGenerator : MonoBehaviour
{
    public int x, y;
    public GameObject cc;

    public InputField ifx, ify;
    public Canvas setUp;
    public GameObject prefabTile;
    private bool start = false;

    public static MainControllerGenerator instance;

    public GameObject pickerParent;
    public GameObject pickerPrefab;

    UnityEngine.Object[] objects;

    public GameObject[,] map;

    /// <summary>
    /// Counts the saves made in this session; every even count enlarges the next grid.
    /// </summary>
    private int cnt;

    public int currentIDPicked = 5;

    /// <summary>
    /// Weights for the item roll, where none is the weight for leaving an open cell empty.
    /// OnStartClick treats them as shares of their sum, and nextOne treats them as direct
    /// probabilities on a roll from 0 to 1.
    /// </summary>
    public float goldChance = 0.25f;
    public float bootsChance = 0.022f;
    public float timerChance = 0.02f;
    public float enemyChance = 0.04f;
    public float berserkChance = 0.025f;
    public float ammoChance = 0.03f;
    public float none = 0.5f;

    public SortedDictionary<int, UnityEngine.Object> unityObjects = new SortedDictionary<int, UnityEngine.Object>();

    // Use this for initialization
    void Start()
    {
        instance = this;

        objects = Resources.LoadAll("Editor");
        foreach (var o in objects)
        {
            if (o.GetType() != typeof(Texture2D))
            {
                unityObjects.Add(int.Parse(o.name), o);
                GameObject goPicker = Instantiate(pickerPrefab);
                goPicker.transform.SetParent(pickerParent.transform);
                goPicker.GetComponent<Image>().sprite = o as Sprite;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Same painting as the manual editor: half-tile rounding to the nearest cell, by held
        // mouse button or first touch, and only after start is set.
        if (start)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.x += 0.5f;
            mousePos.y += 0.5f;

            int x = (int)Math.Floor(mousePos.x);
            int y = (int)Math.Floor(mousePos.y);
            if (Input.GetMouseButton(0) && x >= 0 && x < this.x && y >= 0 && y < this.y)
            {
                UnityEngine.Object o;
                if (unityObjects.TryGetValue(currentIDPicked, out o))
                {
                    map[(int)mousePos.x, (int)mousePos.y].GetComponent<SpriteRenderer>().sprite = o as Sprite;
                }
            }

            if (Input.touchSupported && Input.touchCount > 0)
            {
                Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                touchPos.x += 0.5f;
                touchPos.y += 0.5f;

                int tx = (int)Math.Floor(touchPos.x);
                int ty = (int)Math.Floor(touchPos.y);
                if (tx >= 0 && tx < this.x && ty >= 0 && ty < this.y)
                {
                    UnityEngine.Object o;
                    if (unityObjects.TryGetValue(currentIDPicked, out o))
                    {
                        map[tx, ty].GetComponent<SpriteRenderer>().sprite = o as Sprite;
                    }
                }
            }
        }
    }

    public void OnStartClick()
    {
        x = Int32.Parse(ifx.text);
        y = Int32.Parse(ify.text);
        map = new GameObject[x, y];

        cc.GetComponent<CameraController>().enabled = true;
        setUp.enabled = false;
        
        start = true;
        init();
        Camera.main.gameObject.transform.position = new Vector3(x / 2f, y / 2f, -10);

        FieldType[,] ReferenceMap = new FieldType[x, y];
        // The FieldType array is separate from the tile objects; it is filled first and turned
        // into sprites below.
        Generate(ref ReferenceMap);
        for (int i = 0; i < x; ++i)
            for (int j = 0; j < y; ++j)
            {
                if(ReferenceMap[i,j] == FieldType.Tile)
                {
                    // The roll spans the sum of all seven weights, 0.887 with the defaults. It is
                    // tested against running totals in the order gold, boots, timer, enemy,
                    // berserk, ammo. With the defaults a roll of 0.3 lies between 0.292 and 0.332
                    // and gives Enemy, and any roll from 0.387 up leaves the cell a Tile.
                    float roll = UnityEngine.Random.Range(0, goldChance + bootsChance + berserkChance + timerChance + enemyChance + ammoChance + none);
                    if (roll < goldChance)
                    {
                        ReferenceMap[i, j] = FieldType.Coin;
                    }
                    else if (roll < goldChance + bootsChance)
                    {
                        ReferenceMap[i, j] = FieldType.Boots;
                    }
                    else if (roll < goldChance + bootsChance + timerChance)
                    {
                        ReferenceMap[i, j] = FieldType.Timer;
                    }
                    else if (roll < goldChance + bootsChance + timerChance + enemyChance)
                    {
                        ReferenceMap[i, j] = FieldType.Enemy;
                    }else if (roll < goldChance + bootsChance + timerChance + enemyChance + berserkChance)
                    {
                        ReferenceMap[i, j] = FieldType.Berserk;
                    }else if(roll < goldChance + bootsChance + timerChance + enemyChance + berserkChance + ammoChance)
                    {
                        ReferenceMap[i, j] = FieldType.Ammo;
                    }
                }
            }

        for (int i = 0; i < x; ++i)
            for (int j = 0; j < y; ++j)
            {
                UnityEngine.Object o;
                // Each FieldType's numeric value is looked up as a sprite number; cells with no
                // matching sprite keep the one init gave them.
                if (unityObjects.TryGetValue((int)(ReferenceMap[i, j]), out o))
                {
                    map[i, j].GetComponent<SpriteRenderer>().sprite = o as Sprite;
                }
            }
    }

    /// <summary>
    /// Carves a maze with a random frontier list. Every cell starts as Wall and a random interior
    /// cell becomes Start. A cell drawn from the list becomes Tile only when exactly one orthogonal
    /// neighbour is open, which keeps corridors one cell wide and free of loops. The outer ring
    /// stays Wall because neighbour checks stay between 1 and size-2. The cell drawn last becomes
    /// Finish.
    /// </summary>
    void Generate(ref FieldType[,] map)
    {
        // Integer Random.Range excludes its upper bound, so the start column lies from 1 to x-3; a
        // width of 10 gives 1 to 7.
        int x = UnityEngine.Random.Range(1, this.x - 2);
        int y = UnityEngine.Random.Range(1, this.y - 2);

        for (int i = 0; i < this.x; ++i)
        {
            for(int j = 0; j < this.y; ++j)
            {
                map[i, j] = FieldType.Wall;
                if (i == 0 || j == 0 || i == this.x - 1 || j == this.y - 1)
                    map[i, j] = FieldType.Wall;
            }

            // Repeated after each column; the write that follows the fill of the start cell's own
            // column leaves it Start.
            map[x, y] = FieldType.Start;
        }

        // Frontier of candidate cells; different neighbours can add the same cell more than once.
        List<KeyValuePair<int, int>> stack = new List<KeyValuePair<int, int>>();
        stack.Add(new KeyValuePair<int, int>(x, y));
        while (stack.Count > 0)
        {
            // With integer bounds the index runs from 0 to Count-2, and it is 0 when one entry
            // remains.
            int tmp = UnityEngine.Random.Range(0, stack.Count - 1);
            KeyValuePair<int, int> nextCell = stack[tmp];
            stack.RemoveAt(tmp);
            x = nextCell.Key;
            y = nextCell.Value;
            // The Start cell has no open neighbour when first drawn, so it fails this test and
            // stays Start.
            if (WallAccessible(x, y, map))
            {
                map[x, y] = FieldType.Tile;
            }

            // Neighbours are queued from this cell even when it was not opened. Each is checked
            // again by WallAccessible when drawn, because the map may have changed since it was
            // queued.
            PickUnvisitedNeigh(ref x, ref y, stack, map);

            // Finish goes to the cell whose processing left the list empty, the last one drawn.
            if (stack.Count == 0)
            {
                map[x, y] = FieldType.Finish;
            }
        }
    }

    /// <summary>
    /// Queues every qualifying neighbour of the current cell in random order; the ref coordinates
    /// are read here but not changed.
    /// </summary>
    void PickUnvisitedNeigh(ref int curX, ref int curY, List<KeyValuePair<int, int>> st, FieldType[,] mapp)
    {
        List<int> possible = new List<int>();
        CheckNeighb(curX, curY, possible, mapp);
        if (possible.Count == 0)
            return;
        while (possible.Count > 0)
        {
            // Same index range as in Generate: 0 to Count-2, or 0 when one entry is left.
            int tmp = UnityEngine.Random.Range(0, possible.Count - 1);
            int p = possible[tmp];
            possible.RemoveAt(tmp);
            // Direction codes from CheckNeighb: 0 is y-1, 1 is x+1, 2 is y+1 and 3 is x-1.
            switch (p)
            {
                case 0:
                    st.Add(new KeyValuePair<int, int>(curX, curY - 1));
                    break;
                case 1:
                    st.Add(new KeyValuePair<int, int>(curX + 1, curY));
                    break;
                case 2:
                    st.Add(new KeyValuePair<int, int>(curX, curY + 1));
                    break;
                case 3:
                    st.Add(new KeyValuePair<int, int>(curX - 1, curY));
                    break;
            }
        }
    }

    /// <summary>
    /// Adds a direction code for each neighbour that is still Wall, lies one or more cells in from
    /// the border and has exactly one open neighbour of its own.
    /// </summary>
    void CheckNeighb(int curX, int curY, List<int> ps, FieldType[,] mapp)
    {
        if (curX > 1 && mapp[curX - 1, curY] == FieldType.Wall)
        {
            if (WallAccessible(curX - 1, curY, mapp))
                ps.Add(3);
        }

        if (curX < x - 2 && mapp[curX + 1, curY] == FieldType.Wall)
        {
            if (WallAccessible(curX + 1, curY, mapp))
                ps.Add(1);
        }
        if (curY > 1 && mapp[curX, curY - 1] == FieldType.Wall)
        {
            if (WallAccessible(curX, curY - 1, mapp))
                ps.Add(0);
        }
        if (curY < y - 2 && mapp[curX, curY + 1] == FieldType.Wall)
        {
            if (WallAccessible(curX, curY + 1, mapp))
                ps.Add(2);
        }
    }

    /// <summary>
    /// Counts the open cells among the four orthogonal neighbours, ignoring any on the outer
    /// border, and returns true only for exactly one. A count of zero means the cell is isolated,
    /// and two or more would join existing paths. The fields x and y give the grid size.
    /// </summary>
    bool WallAccessible(int curX, int curY, FieldType[,] mapp)
    {
        int cnt = 0;

        if (curX > 1 && mapp[curX - 1, curY] != FieldType.Wall)
            cnt++;
        if (curX < x - 2 && mapp[curX + 1, curY] != FieldType.Wall)
            cnt++;
        if (curY > 1 && mapp[curX, curY - 1] != FieldType.Wall)
            cnt++;
        if (curY < y - 2 && mapp[curX, curY + 1] != FieldType.Wall)
            cnt++;
        return cnt == 1;
    }

    /// <summary>
    /// Builds one tile object per cell at world position (i, j) with the currently picked sprite;
    /// the generated map is painted over these afterwards.
    /// </summary>
    void init()
    {
        for (int i = 0; i < x; ++i)
            for (int j = 0; j < y; ++j)
            {
                GameObject tmp = Instantiate(prefabTile, new Vector3(i, j), Quaternion.identity);
                {
                    UnityEngine.Object o;
                    if (unityObjects.TryGetValue(currentIDPicked, out o))
                    {
                        tmp.GetComponent<SpriteRenderer>().sprite = o as Sprite;
                    }
                }
                map[i, j] = tmp;
            }
    }

    public void ResetLevel()
    {
        SceneManager.LoadScene("levelGenerator");
    }

    public void SaveLevel()
    {
        string file = string.Empty;

        // Same format as the manual editor: a "width,height" header, then rows from top to bottom
        // as comma-separated sprite names.
        file += x.ToString() + ',' + y.ToString() + "\r\n";

        for (int j = 0; j < y; ++j)
        {
            for (int i = 0; i < x; ++i)
            {
                file += map[i, y - 1 - j].GetComponent<SpriteRenderer>().sprite.name + ',';
            }

            file = file.Remove(file.Length - 1);
            file += "\r\n";

        }

        // The new file number is one more than the maps in Resources/Maps, counted on disk, so a
        // file written in this session counts too.
        int count = Directory.GetFiles(Application.dataPath + "/Resources/Maps", "*.txt").Length;

        // With five files already in the folder, this writes level_6.txt.
        count++;
        File.WriteAllText(Application.dataPath + "/Resources/Maps/level_" + count + ".txt", file);

        // After saves 2, 4, 6 and so on, the next grid grows by two cells each way, for example
        // from 10 by 10 to 12 by 12.
        cnt++;
        if(cnt%2 == 0)
        {
            x += 2;
            y += 2;
        }

        nextOne();
    }

    /// <summary>
    /// Starts the next map without reloading the scene. It destroys objects tagged base, reloads
    /// the sprite lookup and picker buttons, then repeats the grid build, maze generation and item
    /// roll of OnStartClick at the current size.
    /// </summary>
    void nextOne()
    {
        GameObject[] allObjects = GameObject.FindGameObjectsWithTag("base");
        foreach (GameObject g in allObjects)
            Destroy(g);

        // Cleared first because Add would throw on keys that are already present.
        unityObjects.Clear();
        objects = Resources.LoadAll("Editor");
        foreach (var o in objects)
        {
            if (o.GetType() != typeof(Texture2D))
            {
                unityObjects.Add(int.Parse(o.name), o);
                GameObject goPicker = Instantiate(pickerPrefab);
                goPicker.transform.SetParent(pickerParent.transform);
                goPicker.GetComponent<Image>().sprite = o as Sprite;
            }
        }
        map = new GameObject[x, y];

        cc.GetComponent<CameraController>().enabled = true;
        setUp.enabled = false;

        start = true;
        init();
        Camera.main.gameObject.transform.position = new Vector3(x / 2f, y / 2f, -10);

        FieldType[,] ReferenceMap = new FieldType[x, y];
        Generate(ref ReferenceMap);
        for (int i = 0; i < x; ++i)
            for (int j = 0; j < y; ++j)
            {
                if (ReferenceMap[i, j] == FieldType.Tile)
                {
                    // Unlike OnStartClick, the roll runs from 0 to 1, so each weight is a direct
                    // probability. With the defaults a roll below 0.25 gives Coin, and rolls from
                    // 0.387 up, about 61 percent, leave a Tile.
                    float roll = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (roll < goldChance)
                    {
                        ReferenceMap[i, j] = FieldType.Coin;
                    }
                    else if (roll < goldChance + bootsChance)
                    {
                        ReferenceMap[i, j] = FieldType.Boots;
                    }
                    else if (roll < goldChance + bootsChance + timerChance)
                    {
                        ReferenceMap[i, j] = FieldType.Timer;
                    }
                    else if (roll < goldChance + bootsChance + timerChance + enemyChance)
                    {
                        ReferenceMap[i, j] = FieldType.Enemy;
                    }
                    else if (roll < goldChance + bootsChance + timerChance + enemyChance + berserkChance)
                    {
                        ReferenceMap[i, j] = FieldType.Berserk;
                    }
                    else if (roll < goldChance + bootsChance + timerChance + enemyChance + berserkChance + ammoChance)
                    {
                        ReferenceMap[i, j] = FieldType.Ammo;
                    }
                }
            }

        for (int i = 0; i < x; ++i)
            for (int j = 0; j < y; ++j)
            {
                UnityEngine.Object o;
                if (unityObjects.TryGetValue((int)(ReferenceMap[i, j]), out o))
                {
                    map[i, j].GetComponent<SpriteRenderer>().sprite = o as Sprite;
                }
            }
    }
}
