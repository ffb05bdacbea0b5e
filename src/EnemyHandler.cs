/*
 * Moves an enemy back and forth along its waypoints and draws a health bar above it. init places
 * it on the first waypoint, Update walks the list, and OnGUI shows the health that DecreaseHP
 * lowers.
 */
using System.Collections.Generic;
using UnityEngine;

public class enemyHandler : MonoBehaviour
{
    public List<Vector3> targets = new List<Vector3>();

    Vector3 target;

    public float HP;
    public float currentHP;
    public int goldReward;
    public int strength;

    public float speed;
    public bool vulnerable;
    public bool surpriseSpawned;

    public TextMesh nr;

    int cnt = 0;

    public Texture2D greenTx;
    public Texture2D redTx;
    public Texture2D oppacityTx;

    bool reverse;
    
    // Start is called before the first frame update
    void Start()
    {
        greenTx = new Texture2D(4, 4);
        redTx = new Texture2D(4, 4);
        oppacityTx = new Texture2D(4, 4);

        ChangeColorGUI(Color.red, redTx);
        ChangeColorGUI(Color.green, greenTx);
        ChangeColorGUI(new Color(0, 0, 0, 0), oppacityTx);

        init();
        gs.alignment = TextAnchor.MiddleCenter;
        gs.fontSize = 20;

    }

    public static void ChangeColorGUI(Color c, Texture2D tx)
    {
        for (int x = 0; x < tx.width; x++)
        {
            for (int y = 0; y < tx.height; y++)
            {
                tx.SetPixel(x, y, c);
            }
        }
        tx.Apply();
    }
    GUIStyle gs = new GUIStyle();

    public void OnGUI()
    {
        if (GamePlayManager.instance.currentState == GameState.Play && !GamePlayManager.instance.settingsCan)
        {
            // Anchors the bar a third of the object's width to the left and half its height up;
            // GUI y runs from the top, hence Screen.height - pos.y below.
            Vector2 pos = Camera.main.WorldToScreenPoint(transform.position-new Vector3(transform.localScale.x/3f, -transform.localScale.y/2f));

            gs.normal.background = greenTx;
            // The bar is 100 pixels wide, so 30 of 120 HP gives 25 pixels of green and 75 of red.
            float greenSpace = (currentHP / HP) * 100;
            GUI.Box(new Rect(pos.x, Screen.height - pos.y, greenSpace, 17), string.Empty, gs);


            gs.normal.background = redTx;
            GUI.Box(new Rect(pos.x + greenSpace, Screen.height - pos.y, 100 - greenSpace, 17), string.Empty, gs);

            gs.normal.background = oppacityTx;
            GUI.Box(new Rect(pos.x, Screen.height - pos.y, 100, 17), currentHP+"/"+HP, gs);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Vector3.Distance(transform.position, target) > .05f)
        {

            // The aim point bobs by up to 0.1 units, while arrival is checked against the flat
            // target.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(target.x, target.y + (.1f * Mathf.Sin(Time.time * speed*7)), 0), Time.deltaTime * speed);
        }
        else
        {
            // Reversing one stop early puts the old last waypoint at index 0 as the next target,
            // so A,B,C is walked A B C B A B C.
            if(cnt == targets.Count-1)
            {
                targets.Reverse();
                cnt = 0;
            }
            target = targets[(cnt++) % targets.Count];
        }

    }

    public void init()
    {
        // Needs at least one waypoint. cnt starts at 2 because index 1 is already the target.
        transform.position = new Vector3(targets[0].x, targets[0].y, 0);
        if (targets.Count > 1)
        {
            target = targets[1];
            cnt = 2;
        }
        else
        {
            target = targets[0];
        }
    }

    public bool DecreaseHP(int val)
    {
        // The cap is currentHP itself, so a negative val cannot heal; 5 HP minus 8 clamps to 0 and
        // returns true.
        currentHP = Mathf.Clamp(currentHP - val, 0, currentHP);

        if (currentHP == 0) return true;
        return false;
    }
}
