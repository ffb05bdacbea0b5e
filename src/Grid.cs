/*
 * Builds the current level's tile map as GameObjects, records the start and exit cells, and keeps
 * spawning short-lived surprise boxes near the player. Start reads the level from levelHandler,
 * and GenerateMap places a floor under every cell plus an object chosen by the cell's code. Each
 * enemy gets stats scaled to the level number and a random patrol route from findEnemyPath, which
 * asks CheckNeighb for open neighbouring cells. SpawnEnemy repeats the enemy setup for runtime
 * callers. The objects list is indexed by the same codes as the map, so its order must match them.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;

public class Grid : MonoBehaviour
{
    /// <summary>
    /// World size of one cell: cell (i, j) is centred at (i*gridSize + gridSize/2, j*gridSize +
    /// gridSize/2), so with gridSize 2 cell (3, 1) sits at (7, 3).
    /// </summary>
    public int gridSize;
    public int xSize;
    public int ySize;

    /// <summary>
    /// Prefabs indexed by map code: 1 wall, 2 coin, 3 exit, 4 ammo, 5 floor, 7 enemy, 8 boots, 9
    /// clock, 10 surprise, 11 berserk; indices 0 and 6 are not read here.
    /// </summary>
    public List<GameObject> objects = new List<GameObject>();
    public static Grid instance;
    /// <summary>
    /// Cell indices, not world positions, filled in by GenerateMap from the cells coded 6 and 3.
    /// </summary>
    public Vector2 startPoint;
    public Vector2 finishPoint;

    public Level currentLevel;
    public GameObject indicatorPrefab;

    /// <summary>
    /// Time of the last surprise round; Update compares Time.time against it.
    /// </summary>
    private float timer;

    /// <summary>
    /// Per-cell probability of a box in each round; if all 256 scanned cells are eligible, about
    /// 9.6 boxes appear on average.
    /// </summary>
    public float surpriseChance = .0375f;
    public float spawnTime = 10f;

    /// <summary>
    /// Becomes true only after GenerateMap has finished inside Start.
    /// </summary>
    public bool hidingGridReady = false;

    /// <summary>
    /// Half-width of the scanned square; Update covers offsets -radius to radius-1, so 16 by 16
    /// cells.
    /// </summary>
    private int radius = 8;

    /// <summary>
    /// Registers the static instance, then builds the level at levelHandler.instance.currentLevel;
    /// the map's first dimension is x and its second y.
    /// </summary>
    void Start()
    {
        timer = Time.time;

        instance = this;
        currentLevel = levelHandler.instance.levels[levelHandler.instance.currentLevel];
        xSize = currentLevel.map.GetLength(0);
        ySize = currentLevel.map.GetLength(1);
        GenerateMap();
        hidingGridReady = true;
    }

    void Update()
    {
        if (Time.time - timer > spawnTime) // spawn surprises around the player
        {
            // The timer is reset only inside this check, so while no player exists the test
            // repeats every frame and a round runs as soon as one appears.
            if (PlayerController.instance)
            {
                // The player's position is truncated to a cell; for xPos 10 the loop visits
                // columns 2 to 17.
                int xPos = (int)PlayerController.instance.curPos.x;
                int yPos = (int)PlayerController.instance.curPos.y;
                for (int i = xPos - radius; i < xPos + radius; i++)
                {
                    for (int j = yPos - radius; j < yPos + radius; j++)
                    {
                        // Row and column 0 are skipped along with anything past the map, so scans
                        // near an edge cover fewer cells.
                        if (i > 0 && i < xSize && j > 0 && j < ySize)
                        {
                            // Only cells coded 5 or 0 can get a box, and each such cell rolls
                            // independently.
                            if (currentLevel.map[i, j] == 5 || currentLevel.map[i, j] == 0)
                            {
                                float r = Random.Range(0f, 1f);
                                if (r < surpriseChance)
                                {
                                    GameObject surpriseBox = Instantiate(objects[10]);
                                    surpriseBox.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                                    surpriseBox.transform.SetParent(transform);
                                    // Each box is destroyed after a random lifetime between 8 and
                                    // 13 seconds.
                                    Destroy(surpriseBox, UnityEngine.Random.Range(8f, 13f));
                                }
                            }
                        }
                    }
                }
                timer = Time.time;
            }

        }
    }

    private void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Visits every cell once, x outer and y inner, placing a floor and then at most one object
    /// chosen by the cell's code; codes not handled below, such as 0, 5 and 6, get only the floor.
    /// If the map holds several 3 or 6 cells, the last one visited sets the point.
    /// </summary>
    void GenerateMap()
    {
        for (int i = 0; i < currentLevel.map.GetLength(0); i++)
        {
            for (int j = 0; j < currentLevel.map.GetLength(1); j++)
            {
                GameObject tmp = Instantiate(objects[5]); // floor
                tmp.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                tmp.transform.SetParent(transform, true);
                if (currentLevel.map[i, j] == 1) // wall
                {
                    GameObject temp = Instantiate(objects[1]);
                    temp.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                    temp.transform.SetParent(transform, true);
                }
                else if (currentLevel.map[i, j] == 2) // Coin
                {
                    GameObject coinPref = Instantiate(objects[2]);
                    coinPref.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                    coinPref.transform.SetParent(transform);
                }
                else if (currentLevel.map[i, j] == 3) // Exit
                {
                    finishPoint.x = i;
                    finishPoint.y = j;

                    GameObject exitPref = Instantiate(objects[3]);
                    exitPref.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                    exitPref.transform.SetParent(transform, true);
                }
                else if (currentLevel.map[i, j] == 4) // Ammo
                {
                    GameObject ammoPref = Instantiate(objects[4]);
                    ammoPref.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                    ammoPref.transform.SetParent(transform);
                }
                else if (currentLevel.map[i, j] == 6) // Start point
                {
                    startPoint.x = i;
                    startPoint.y = j;
                }
                else if (currentLevel.map[i, j] == 8) // Boots
                {
                    GameObject bootsPref = Instantiate(objects[8]);
                    bootsPref.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                    bootsPref.transform.SetParent(transform);
                }
                else if (currentLevel.map[i, j] == 9) // Clock
                {
                    GameObject clockPref = Instantiate(objects[9]);
                    clockPref.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                    clockPref.transform.SetParent(transform);
                }
                else if (currentLevel.map[i, j] == 7) // Enemy 
                {
                    GameObject enemyPref = Instantiate(objects[7]);
                    // generate enemy
                    int maxPower = (int)(currentLevel.nr / (levelHandler.instance.maxLevel * .7f) * levelHandler.instance.enemiesList.Count) + 1;
                    int randomPower = UnityEngine.Random.Range(0, maxPower);
                    // Past about 70% of maxLevel the cap exceeds the list: for nr 20 it is 15, and
                    // the clamp turns every pick from 9 to 14 into 9, giving the top tier 6
                    // chances in 15.
                    randomPower = Mathf.Clamp(randomPower, 0, levelHandler.instance.enemiesList.Count - 1);
                    Assets.Scripts.Helper.Enemy newEnemy = levelHandler.instance.enemiesList[randomPower];
                    // Tints by tier: red stays 1 while green and blue fall to 1 - index/count, so
                    // tier 0 is white and tier 5 of 10 is (1, 0.5, 0.5).
                    enemyPref.GetComponent<SpriteRenderer>().color = new Color(1f, 1 - (float)randomPower / levelHandler.instance.enemiesList.Count, 1 - (float)randomPower / levelHandler.instance.enemiesList.Count);
                    enemyHandler script = enemyPref.GetComponent<enemyHandler>();
                    script.nr.text = newEnemy.nr.ToString();
                    script.HP = newEnemy.hp;
                    // The enemy starts at full health.
                    script.currentHP = script.HP;
                    script.goldReward = newEnemy.gold;
                    script.strength = newEnemy.strength;
                    script.speed = newEnemy.speed;
                    enemyPref.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                    enemyPref.transform.SetParent(transform);
                    // Position is set before the patrol route is built, and findEnemyPath ends by
                    // calling init on the enemy.
                    findEnemyPath(i, j, enemyPref);
                }
                else if (currentLevel.map[i,j] == 10) // Surprise
                {
                    GameObject surprisePref = Instantiate(objects[10]);
                    surprisePref.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                    surprisePref.transform.SetParent(transform);
                }
                else if (currentLevel.map[i, j] == 11) // Berserk
                {
                    GameObject berserkPref = Instantiate(objects[11]);
                    berserkPref.transform.position = new Vector3(i * gridSize + gridSize / 2f, j * gridSize + gridSize / 2f);
                    berserkPref.transform.SetParent(transform);
                }
            }
        }
    }

    /// <summary>
    /// Runtime counterpart of the map's enemy setup for cell (x, y), with the same tier roll and
    /// tint but goldReward 0; returns the new object already parented to the grid and given a
    /// route.
    /// </summary>
    public GameObject SpawnEnemy(int x, int y)
    {
        GameObject enemyPref = Instantiate(objects[7]);
        // generate enemy
        int maxPower = (int)(currentLevel.nr / (levelHandler.instance.maxLevel * .7f) * levelHandler.instance.enemiesList.Count) + 1;
        int randomPower = UnityEngine.Random.Range(0, maxPower);
        randomPower = Mathf.Clamp(randomPower, 0, levelHandler.instance.enemiesList.Count - 1);
        Assets.Scripts.Helper.Enemy newEnemy = levelHandler.instance.enemiesList[randomPower];
        enemyPref.GetComponent<SpriteRenderer>().color = new Color(1f, 1 - (float)randomPower / levelHandler.instance.enemiesList.Count, 1 - (float)randomPower / levelHandler.instance.enemiesList.Count);
        enemyHandler script = enemyPref.GetComponent<enemyHandler>();
        script.nr.text = newEnemy.nr.ToString();
        script.HP = newEnemy.hp;
        script.currentHP = script.HP;
        script.goldReward = 0;
        script.strength = newEnemy.strength;
        script.speed = newEnemy.speed;
        enemyPref.transform.position = new Vector3(x * gridSize + gridSize / 2f, y * gridSize + gridSize / 2f);
        enemyPref.transform.SetParent(transform);
        findEnemyPath(x, y, enemyPref);
        return enemyPref;
    }

    /// <summary>
    /// Builds a random self-avoiding walk: after the start target it takes up to lungimePatrulare
    /// steps, each to a random open neighbour from CheckNeighb, stopping early at a dead end.
    /// Targets are the cell index plus .5, so from (4, 4) stepping +x then +y gives (4.5, 4.5),
    /// (5.5, 4.5), (5.5, 5.5).
    /// </summary>
    void findEnemyPath(int startX, int startY, GameObject enemy) // makes list of next positions for enemy
    {
        // Cleared first so an enemy planned again does not keep its older route.
        enemy.GetComponent<enemyHandler>().targets.Clear();
        // The int overload excludes its maximum, so 2 to 8 steps and at most 9 targets.
        int lungimePatrulare = UnityEngine.Random.Range(2, 9);
        int curX = startX;
        int curY = startY;
        // Fresh for each call; marking the start keeps the walk from returning to it.
        bool[,] visited = new bool[currentLevel.map.GetLength(0), currentLevel.map.GetLength(1)];

        enemy.GetComponent<enemyHandler>().targets.Add(new Vector3(curX + .5f, curY + .5f));
        visited[curX, curY] = true;

        for (int i = 0; i < lungimePatrulare; i++)
        {
            List<int> possibleDirections = new List<int>();
            CheckNeighb(curX, curY, possibleDirections, visited);
            if (possibleDirections.Count == 0)
            {
                break;
            }
            int directie = possibleDirections[UnityEngine.Random.Range(0, possibleDirections.Count)];
            switch (directie)
            {
                case 0: // sus
                    curY--;
                    enemy.GetComponent<enemyHandler>().targets.Add(new Vector3(curX + .5f, curY + .5f));
                    break;
                case 1: // dr
                    curX++;
                    enemy.GetComponent<enemyHandler>().targets.Add(new Vector3(curX + .5f, curY + .5f));
                    break;
                case 2: // jos
                    curY++;
                    enemy.GetComponent<enemyHandler>().targets.Add(new Vector3(curX + .5f, curY + .5f));
                    break;
                case 3: // st
                    curX--;
                    enemy.GetComponent<enemyHandler>().targets.Add(new Vector3(curX + .5f, curY + .5f));
                    break;
                default:
                    break;
            }
            // Marking the new cell keeps CheckNeighb from offering it again, so no target repeats.
            visited[curX, curY] = true;
            possibleDirections.Clear();
        }
        // Called only after every target has been added.
        enemy.GetComponent<enemyHandler>().init();
    }

    /// <summary>
    /// Appends direction codes (3 for x-1, 1 for x+1, 0 for y-1, 2 for y+1) for each neighbour that
    /// is unvisited and not coded 1, 6 or 3. The bounds keep every neighbour between index 1 and
    /// length-2 on both axes, so the map's outer ring is never entered; the caller picks uniformly,
    /// so the order of codes has no effect.
    /// </summary>
    void CheckNeighb(int curX, int curY, List<int> ps, bool[,] visited)
    {
        if (curX > 1 && !visited[curX - 1, curY] && currentLevel.map[curX - 1, curY] != 1 && currentLevel.map[curX - 1, curY] != 6 && currentLevel.map[curX - 1, curY] != 3)
        {
            ps.Add(3);
        }
        if (curX < currentLevel.map.GetLength(0) - 2 && !visited[curX + 1, curY] && currentLevel.map[curX + 1, curY] != 1 && currentLevel.map[curX + 1, curY] != 6 && currentLevel.map[curX + 1, curY] != 3)
        {
            ps.Add(1);
        }
        if (curY > 1 && !visited[curX, curY - 1] && currentLevel.map[curX, curY - 1] != 1 && currentLevel.map[curX, curY - 1] != 6 && currentLevel.map[curX, curY - 1] != 3)
        {
            ps.Add(0);
        }
        if (curY < currentLevel.map.GetLength(1) - 2 && !visited[curX, curY + 1] && currentLevel.map[curX, curY + 1] != 1 && currentLevel.map[curX, curY + 1] != 6 && currentLevel.map[curX, curY + 1] != 3)
        {
            ps.Add(2);
        }
    }


}
