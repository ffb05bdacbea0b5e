/*
 * Runs a grid level editor. Start loads the numbered sprites from Resources/Editor into a lookup
 * and makes one picker button for each. OnStartClick reads the grid size from two input fields,
 * builds one tile object per cell and turns painting on. While painting is on, Update paints the
 * cell under the held mouse button or the first touch with the sprite whose number is
 * currentIDPicked, a value set by picker clicks. SaveLevel writes the grid as comma-separated
 * sprite names to maps/map.txt under the data path.
 */
using Assets.Scripts;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainController : MonoBehaviour
{
    public int x, y;
    public GameObject cc;

    public InputField ifx, ify;
    public Canvas setUp;
    public GameObject prefabTile;
    private bool start = false;

    public static MainController instance;

    public GameObject pickerParent;
    public GameObject pickerPrefab;

    UnityEngine.Object[] objects;

    /// <summary>
    /// Key into unityObjects; when no sprite has this number, painting and init leave tiles
    /// unchanged.
    /// </summary>
    public int currentIDPicked = 5;

    public SortedDictionary<int, UnityEngine.Object> unityObjects = new SortedDictionary<int, UnityEngine.Object>();
    public GameObject[,] map;

	// Use this for initialization
	void Start ()
    {
        instance = this;

        objects = Resources.LoadAll("Editor");
        foreach(var o in objects)
        {
            if (o.GetType() != typeof(Texture2D))
            {
                // Sprite names must be distinct integers: int.Parse throws on any other name, and
                // Add throws on a repeated key.
                unityObjects.Add(int.Parse(o.name), o);
                GameObject goPicker = Instantiate(pickerPrefab);
                goPicker.transform.SetParent(pickerParent.transform);
                goPicker.GetComponent<Image>().sprite = o as Sprite;
            }
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (start)
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Tiles are centred on integer coordinates, so adding half a tile before flooring
            // picks the nearest one. A world x of 2.7 becomes 3.2 and selects column 3, and -0.4
            // becomes 0.1 and selects column 0.
            mousePos.x += 0.5f;
            mousePos.y += 0.5f;

            int x = (int)Math.Floor(mousePos.x);
            int y = (int)Math.Floor(mousePos.y);
            // GetMouseButton is true on every frame the button is held, so dragging paints each
            // cell passed over.
            if (Input.GetMouseButton(0) && x >= 0 && x < this.x && y >= 0 && y < this.y)
            {
                UnityEngine.Object o;
                if (unityObjects.TryGetValue(currentIDPicked, out o))
                {
                    map[(int)mousePos.x, (int)mousePos.y].GetComponent<SpriteRenderer>().sprite = o as Sprite;
                }
            }

            // Only the first touch paints, using the same half-tile rounding and bounds check as
            // the mouse.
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
        // Int32.Parse throws on empty or non-numeric input, and painting stays off.
        x = Int32.Parse(ifx.text);
        y = Int32.Parse(ify.text);
        map = new GameObject[x, y];
        
        cc.GetComponent<CameraController>().enabled = true;
        setUp.enabled = false;
              
        // Update reads map only after this flag is set, because map is null until this method
        // allocates it.
        start = true;

        init();
        // Centres the camera on the grid; a 10 by 6 grid puts it at (5, 3).
        Camera.main.gameObject.transform.position = new Vector3(x / 2f, y / 2f, -10);
    }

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
        SceneManager.LoadScene("levelEditor");
    }

    public void SaveLevel()
    {
        string file = string.Empty;

        // The header line is "width,height", for example "3,2".
        file += x.ToString() + ',' + y.ToString() + "\r\n";
      
        // Rows are written top first: pass j writes row y-1-j, so a 3 by 2 grid writes row 1 and
        // then row 0. Each row is three names joined by commas, with the trailing comma removed.
        for (int j = 0; j < y; ++j)
        {
            for (int i = 0; i < x; ++i)
            {
                    file += map[i, y - 1 - j].GetComponent<SpriteRenderer>().sprite.name + ',';
            }

            file = file.Remove(file.Length - 1);
            file += "\r\n";

        }

        Directory.CreateDirectory(Application.dataPath + "/maps");
        File.WriteAllText(Application.dataPath + "/maps/map.txt", file);
    }
}
