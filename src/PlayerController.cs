/*
 * Moves the player one grid cell at a time. Axis input or the Right/Left/Up/Down methods set a
 * direction, and while the player rests on its target the target keeps advancing that way until it
 * meets a wall. During a step only a reversal applies at once; any other turn is queued for the
 * next cell. The class also draws the health bar, detects the finish cell, handles pickups and
 * enemy contact through triggers, and runs timed berserk, time-freeze and speed coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;
    /// <summary>
    /// This flag is static, so every instance shares it. DecreaseHP clears it on death and
    /// inputChange sets it back.
    /// </summary>
    public static bool allowInput = true;
    /// <summary>
    /// zero means no direction. nextDir uses it to mark that no turn is queued.
    /// </summary>
    public enum Direction
    {
        right,
        up,
        left,
        down,
        zero
    }

    public Direction dir = Direction.zero;
    /// <summary>
    /// dir and offset describe the direction being walked. nextDir and offset2 hold a turn that was
    /// requested mid-step and is waiting for the next cell.
    /// </summary>
    public Direction nextDir = Direction.zero;

    /// <summary>
    /// This is true only while the player stands exactly on target. Update sets it after handling
    /// input, so input is judged against the previous frame's value.
    /// </summary>
    private bool canMove = true;
    public Vector3 target = Vector2.zero;
    private float val;
    private bool moving;

    public float speed;
    public float HP;
    public float currentHP;
    public int strength;
    /// <summary>
    /// The player's integer grid cell, refreshed by FindNearest at the start of each Update.
    /// </summary>
    public Vector3 curPos;
    public Swipe swipe;
    public Animator anim;

    private Vector3 nextRot;
    private bool flipSprite;

    public Vector3 offset;
    public Vector3 offset2;

    public bool hidingGridReady;

    private bool change = false;

    /// <summary>
    /// These 4x4 textures are the backgrounds of the three health-bar boxes drawn in OnGUI.
    /// </summary>
    public Texture2D greenTx;
    public Texture2D redTx;
    public Texture2D oppacityTx;

    /// <summary>
    /// Seconds left in berserk mode, with 0 meaning inactive. The pickup code checks for 0 to
    /// decide whether to start the coroutine or only extend it; StopTimeLeft works the same way.
    /// </summary>
    public  float berserkTimeLeft;
    public bool berserkMode;

    public float StopTimeLeft;
    public bool StopTimeMode = false;

    private GUIStyle gs = new GUIStyle();

    /// <summary>
    /// Relative weights for the Surprise pickup, not probabilities. They sum to 1.45, and the
    /// random number is drawn over that total.
    /// </summary>
    private float enemyChance = 0.3f;
    private float coinChance = 0.35f;
    private float bootsChance = 0.1f;
    private float timerChance = 0.1f;
    private float berserkChance = 0.1f;
    private float ammoChance = 0.2f;
    private float indicatorChance = 0.3f;

    /// <summary>
    /// Counts Surprise rolls that paid coins. After five such rolls, coins drop out of the table.
    /// </summary>
    public int surpriseUsage = 0;

    public float speedUpTimeLeft;
    private bool speededUp = false;

    void Start()
    {
        instance = this;
        target = transform.position;
        anim = GetComponent<Animator>();
        hidingGridReady = true;
        PlayerController.allowInput = true;

        greenTx = new Texture2D(4,4);
        redTx = new Texture2D(4,4);
        oppacityTx = new Texture2D(4,4);

        enemyHandler.ChangeColorGUI(Color.red, redTx);
        enemyHandler.ChangeColorGUI(Color.green, greenTx);
        enemyHandler.ChangeColorGUI(new Color(0,0,0,0), oppacityTx);
        gs.alignment = TextAnchor.MiddleCenter;
        gs.fontSize = 20;
    }

     public void OnGUI()
    {   if (GamePlayManager.instance.currentState==GameState.Play && !GamePlayManager.instance.settingsCan)
        {
        // Screen.height minus pos.y converts the bottom-up screen y to GUI's top-down y.
        var pos = Camera.main.WorldToScreenPoint(transform.position-new Vector3(transform.localScale.x/3,-transform.localScale.y/2));
        gs.normal.background=greenTx;
        // The bar is 100 pixels wide, so the percentage doubles as the green width. For example,
        // currentHP 30 of HP 120 gives 25 px of green and 75 px of red, and a third, transparent
        // box on top prints "30/120".
        float procent = currentHP/HP*100;
        GUI.Box(new Rect(pos.x, Screen.height - pos.y, procent, 17), "", gs);
        gs.normal.background = redTx;
        GUI.Box(new Rect(pos.x + procent, Screen.height - pos.y, 100 - procent, 17), "", gs);
        gs.normal.background = oppacityTx;
        GUI.Box(new Rect(pos.x, Screen.height - pos.y, 100, 17), "" + currentHP + "/" + HP, gs);
        }
    }

    void Update()
    {
      
      // The cell has to be refreshed before input is handled, because every wall check below reads
      // curPos.
      FindNearest();
       
      change=false;
      if (PlayerController.allowInput)
      {
        if (canMove)
        {
          // At rest, the first matching axis wins, in the order right, left, up, down, and only if
          // the next cell that way is open. Choosing a direction also drops any queued turn.
          if (Input.GetAxis("Horizontal")>0 && isWall((int)curPos.x+1, (int)curPos.y)==false)
          {
            dir = Direction.right;
            nextDir = Direction.zero;
            offset = Vector3.right;
          }
           else if (Input.GetAxis("Horizontal")<0 && isWall((int)curPos.x-1, (int)curPos.y)==false)
          {
            dir = Direction.left;
            nextDir = Direction.zero;
            offset = Vector3.left;
          }
          else if (Input.GetAxis("Vertical")>0 && isWall((int)curPos.x, (int)curPos.y+1)==false)
          {
            dir = Direction.up;
            nextDir = Direction.zero;
            offset = Vector3.up;
          }
          else if (Input.GetAxis("Vertical")<0 && isWall((int)curPos.x, (int)curPos.y-1)==false)
          {
            dir = Direction.down;
            nextDir = Direction.zero;
            offset = Vector3.down;
          } 
          
          
          // A queued turn is taken once the player is at rest and the cell in that direction is
          // open. Otherwise it stays queued.
          if (nextDir != Direction.zero && isWall((int)curPos.x+(int)offset2.x, (int)curPos.y+(int)offset2.y)==false)
          {
            target = curPos+offset2 + transform.localScale/2; 
            dir = nextDir;
            offset = offset2;
            nextDir = Direction.zero;
          }
          
        
        
          // Each time the player arrives, the target moves one more cell along offset, so walking
          // continues until a wall. For example, curPos (3,4) with offset right and scale (1,1)
          // gives a target of x 4.5, y 4.5.
          if (isWall((int)curPos.x+(int)offset.x, (int)curPos.y+(int)offset.y)==false)
          {
            target = curPos + offset+ transform.localScale/2;
          }
          
          
        }
        else
        {
          // Mid-step, only the opposite of dir is applied at once. change marks it so the target
          // is recomputed after the movement step below.
          if (dir == Direction.left && Input.GetAxis("Horizontal")>0 && isWall((int)curPos.x+1, (int)curPos.y)==false)
          {
            dir = Direction.right;
            nextDir = Direction.zero;
            offset = Vector3.right;
            
             GetComponent<SpriteRenderer>().flipX = false;
             transform.localRotation = Quaternion.identity;
            change = true;
          }
          else if (dir == Direction.right && Input.GetAxis("Horizontal")<0 && isWall((int)curPos.x-1, (int)curPos.y)==false)
          {
            dir = Direction.left;
            nextDir = Direction.zero;
            offset = Vector3.left;
            GetComponent<SpriteRenderer>().flipX = true;
             transform.localRotation = Quaternion.identity;
            change = true;
          }
          else if (dir == Direction.down && Input.GetAxis("Vertical")>0 && isWall((int)curPos.x, (int)curPos.y+1)==false)
          {
            dir = Direction.up;
            nextDir = Direction.zero;
            offset = Vector3.up;
            GetComponent<SpriteRenderer>().flipX = false;
            transform.localEulerAngles = Vector3.forward*90;
            change = true;
          }
          else if (dir == Direction.up && Input.GetAxis("Vertical")<0 && isWall((int)curPos.x, (int)curPos.y-1)==false)
          {
            dir = Direction.down;
            nextDir = Direction.zero;
            offset = Vector3.down;
            GetComponent<SpriteRenderer>().flipX = false;
            transform.localEulerAngles = Vector3.forward*-90;
            change = true;
          }
          
          // Any other press mid-step becomes the queued turn in nextDir and offset2, which is
          // tried once the player reaches target.
          if (change == false)
          {
            if (Input.GetAxis("Horizontal")>0)
            {
              nextDir = Direction.right;
              offset2 = Vector3.right;
            }
            else if (Input.GetAxis("Horizontal")<0)
            {
              nextDir = Direction.left;
              offset2 = Vector3.left;
            }
            else if (Input.GetAxis("Vertical")>0)
            {
              nextDir = Direction.up;
              offset2 = Vector3.up;
            }
            else if (Input.GetAxis("Vertical")<0)
            {
              nextDir = Direction.down;
              offset2 = Vector3.down;
            }
          }
        }
      }
            // Right is the sprite's default facing, left flips it horizontally, and up and down
            // rotate it by ±90 degrees. With dir zero, the current orientation is kept.
            switch (dir)
      {
        case Direction.up:
          GetComponent<SpriteRenderer>().flipX = false;
          transform.localEulerAngles = Vector3.forward*90;
          break;
        case Direction.right:
          GetComponent<SpriteRenderer>().flipX = false;
          transform.localRotation = Quaternion.identity;
          break;  
        case Direction.down:
          GetComponent<SpriteRenderer>().flipX = false;
          transform.localEulerAngles = Vector3.forward*-90;
          break;
        case Direction.left:
          GetComponent<SpriteRenderer>().flipX = true;
          transform.localRotation = Quaternion.identity;
          break;
      }
      
      // canMove and the Idle animator flag both follow whether target has been reached this frame.
      if (transform.position != target)
      {
        transform.position = Vector3.MoveTowards(transform.position, target, speed*Time.deltaTime);
        canMove = false;
        moving = true;
     
        if (anim.GetBool("Idle"))
        {
          anim.SetBool("Idle", false);
        }
      }
      else
      {
        canMove = true;
        moving = false;
         
          if (anim.GetBool("Idle")==false)
          {
            anim.SetBool("Idle", true);
            
          }
      }
      
      
      // After a reversal, the target becomes the neighbouring cell in the new direction from the
      // current cell, if that cell is open.
      if (change==true)
      {
        if (isWall((int)curPos.x+(int)offset.x, (int)curPos.y+(int)offset.y)==false)
        {
          target = curPos + offset+ transform.localScale/2;
        }
      }
    }

  
    IEnumerator inputChange(bool newVal, float time)
    {
      // This is a real-time wait, so it still ends while Time.timeScale is 0.
      yield return new WaitForSecondsRealtime(time);
      PlayerController.allowInput = newVal;
    }
  
    void FindNearest()
    {
      // The cell index comes from truncating position divided by gridSize. For example, gridSize 1
      // and x 4.5 give column 4.
      int x = (int)(transform.position.x/Grid.instance.gridSize);
      int y = (int)(transform.position.y/Grid.instance.gridSize);
      curPos.x = x;
      curPos.y = y;

      // The state check makes this fire once, since afterwards the state is no longer Play.
      if (curPos.x == Grid.instance.finishPoint.x && curPos.y == Grid.instance.finishPoint.y && GamePlayManager.instance.currentState == GameState.Play)
      {
        // With timeScale at 0, Time.deltaTime is 0, so MoveTowards stops advancing and the
        // WaitForSeconds loops stall.
        Time.timeScale = 0;
        GamePlayManager.instance.SetGameState(GameState.LevelComplete);
      }
    }

    bool isWall(int x, int y)
    {
      // Cells outside the grid count as walls, and so does row or column 0, because the bounds
      // check is strictly greater than 0. Inside the grid, a map value of 1 is a wall.
      if (x>0 && x<Grid.instance.xSize && y>0 && y<Grid.instance.ySize)
      {
        if (Grid.instance.currentLevel.map[x,y]==1)
          {
            return true;
          }
          else
          {
            return false;
          }
      }
      return true;
    }
  
    public void DecreaseHP(int val)
    {
      // Using currentHP as the upper bound keeps a negative val from raising health. For example,
      // currentHP 10 and val 4 give 6.
      currentHP = Mathf.Clamp(currentHP-val, 0, currentHP);
      if (currentHP<=0)
      {
        UIAccess.instance.AddLives(-1);
        // On death the player loses a life, respawns at the centre of the start cell with full HP,
        // and has directions and facing cleared so it stands still.
        TextInfoHandler.instance.AddInfo("You died", Color.gray, Grid.instance.startPoint + Vector2.one*Grid.instance.gridSize/2, 2);
        currentHP = HP;
        transform.position = Grid.instance.startPoint + Vector2.one*Grid.instance.gridSize/2;
        dir = Direction.zero;
        nextDir = Direction.zero;
        target = transform.position;
        offset = Vector3.zero;
        GetComponent<SpriteRenderer>().flipX = false;
        transform.localRotation = Quaternion.identity;
        // Input stays off for one real-time second. The level timer is also frozen, either by
        // starting a 5-second freeze or by adding one second to a running one.
        PlayerController.allowInput = false;
        if (StopTimeLeft==0)
          StartCoroutine(StopTimerMode());
        else
          StopTimeLeft += 1;

        StartCoroutine(inputChange(true,1));
      }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
      // Tags are matched with Contains, and each check is a separate if, so one tag can trigger
      // several branches.
      if (other.tag.Contains("Coin"))
      {
        
        UIAccess.instance.AddPoint();
        TextInfoHandler.instance.AddInfo("Coin", Color.yellow, other.transform.position, 1);
        Destroy(other.gameObject);
      }
      if (other.tag.Contains("Boots"))
      {
        UIAccess.instance.AddPoints(3);
        // The 5 seconds are added before the coroutine starts, and ChangeSpeed only counts that
        // value down. A second pickup while boosted therefore extends the time instead of stacking
        // speed.
        speedUpTimeLeft += 5;
        if (speededUp == false)
          StartCoroutine(ChangeSpeed());
        TextInfoHandler.instance.AddInfo("Speed Up", Color.green, other.transform.position, 1);
        Destroy(other.gameObject);
      }
      if (other.tag.Contains("Enemy"))
      {
        enemyHandler enemy = other.gameObject.GetComponent<enemyHandler>();
        // In normal contact, if the enemy is stronger, the player takes its whole currentHP as
        // damage and the enemy takes the player's strength. Otherwise the player takes the enemy's
        // strength and the enemy takes its own full currentHP. Gold is paid only for enemies not
        // spawned by a Surprise.
        if (enemy.vulnerable==false && berserkMode==false)
        {
          if (enemy.strength > strength)
          {
            DecreaseHP((int)currentHP);
            if (enemy.DecreaseHP(strength)==true)
            {
              Destroy(other.gameObject);
              // Destroy is deferred to the end of the frame, so the component can still be read
              // after the call.
              if (other.gameObject.GetComponent<enemyHandler>().surpriseSpawned==false)
                UIAccess.instance.AddPoints(enemy.goldReward);
            }
          }
          else
          {
            DecreaseHP(enemy.strength);
            if (enemy.DecreaseHP((int)enemy.currentHP)==true)
            {
               Destroy(other.gameObject);
              if (other.gameObject.GetComponent<enemyHandler>().surpriseSpawned==false)
                UIAccess.instance.AddPoints(enemy.goldReward);
            }
         }
        }
        else
        {
          // A vulnerable enemy, or any enemy during berserk mode, is killed outright and pays gold
          // whether or not it came from a Surprise.
          UIAccess.instance.AddPoints(enemy.goldReward);
          TextInfoHandler.instance.AddInfo("Enemy killed", Color.green, instance.transform.position, 1);
          Destroy(other.gameObject);
        }
      }
      if (other.tag.Contains("Berserk"))
      {
        UIAccess.instance.AddPoints(3);
        // BerserkMode sets the time to 5 itself, so a value of 0 means the mode should start;
        // otherwise only 5 seconds are added.
        if (berserkTimeLeft==0)
        StartCoroutine(BerserkMode());
        else
          berserkTimeLeft += 5;
          
          TextInfoHandler.instance.AddInfo("Berserk", Color.red, other.transform.position, 1);
        
        Destroy(other.gameObject);
      }
      if (other.tag.Contains("Clock"))
      {
        UIAccess.instance.AddPoints(3);
        if (StopTimeLeft==0)
        StartCoroutine(StopTimerMode());
        else
          StopTimeLeft += 5;
         TextInfoHandler.instance.AddInfo("Time Freeze", Color.cyan, other.transform.position, 1);
        Destroy(other.gameObject);
      }
      if (other.tag.Contains("Ammo"))
      {
        // The integer Random.Range excludes its upper bound, so this grants 5 to 9 ammo.
        Gun.instance.AddAmmo(Random.Range(5,10));
        
        TextInfoHandler.instance.AddInfo("Ammo", Color.yellow, other.transform.position, 1);
        
        Destroy(other.gameObject);
      }
      if (other.tag.Contains("Surprise"))
      {
        // The float draw runs from 0 to the 1.45 total. The else-if chain below compares it
        // against running sums in the order enemy, coin, boots, timer, ammo, indicator, and
        // whatever is left, 1.35 to 1.45, goes to berserk. For example, 0.5 lies between 0.3 and
        // 0.65, so it gives 5 coins.
        float rnd = Random.Range(0,enemyChance+coinChance+bootsChance+timerChance+berserkChance+ammoChance+indicatorChance);

        int x = (int)curPos.x;
        int y = (int)curPos.y;
        
        if (rnd<enemyChance)
        {

          // The enemy is placed two cells away, trying left, right, down and up in turn, at the
          // first cell whose map value is not 1. If none qualifies, it spawns on the player's own
          // cell.
          if (x>1 && Grid.instance.currentLevel.map[x-2,y]!=1)
            x-=2;
          else if (x<Grid.instance.xSize-2 && Grid.instance.currentLevel.map[x+2,y]!=1)
            x+=2;
          else if (y>1 && Grid.instance.currentLevel.map[x,y-2]!=1)
            y-=2;
          else if (y<Grid.instance.ySize-2 && Grid.instance.currentLevel.map[x,y+2]!=1)
            y+=2;

          GameObject en = Grid.instance.SpawnEnemy(x, y);
          en.GetComponent<enemyHandler>().surpriseSpawned = true;
          TextInfoHandler.instance.AddInfo("Enemy Spawned!", Color.red, other.transform.position, 1);

        }
        else if (rnd<enemyChance+coinChance)
        {
          UIAccess.instance.AddPoints(5);
          surpriseUsage += 1;
          // From the fifth coin result on, coinChance is 0, so the coin band vanishes and the
          // total shrinks to 1.1.
          if (surpriseUsage > 4 )
          {
            coinChance = 0;
          }
          TextInfoHandler.instance.AddInfo("5 Coins", Color.yellow, other.transform.position, 1);
        }
         else if (rnd<enemyChance+coinChance+bootsChance)
         {
          speedUpTimeLeft += 5;
          if (speededUp == false)
          StartCoroutine(ChangeSpeed());
          
          TextInfoHandler.instance.AddInfo("Speed Up", Color.green, other.transform.position, 1);
         }
         else if (rnd<enemyChance+coinChance+bootsChance+timerChance)
         {
          if (StopTimeLeft==0)
          StartCoroutine(StopTimerMode());
          else
          StopTimeLeft += 5;
          TextInfoHandler.instance.AddInfo("Time Freeze", Color.cyan, other.transform.position, 1);
         }
          else if (rnd<enemyChance+coinChance+bootsChance+timerChance+ammoChance)
         {
          Gun.instance.AddAmmo(Random.Range(5,10));
        
          TextInfoHandler.instance.AddInfo("Ammo", Color.yellow, other.transform.position, 1);
         }
         else if (rnd<enemyChance+coinChance+bootsChance+timerChance+ammoChance+indicatorChance)
         {
            
            GameObject indicator =  Instantiate(Grid.instance.indicatorPrefab);

         
            // The indicator removes itself after 3 seconds.
            Destroy(indicator, 3);
         }
         else
         {
          if (berserkTimeLeft==0)
           StartCoroutine(BerserkMode());
          else
           berserkTimeLeft += 5;
          
            TextInfoHandler.instance.AddInfo("Berserk", Color.red, other.transform.position, 1);
         }
         
        
        Destroy(other.gameObject);
      }
    }
 
  
  /// <summary>
  /// The loop counts down in half-second steps on scaled time, so 5 seconds takes ten passes. Any
  /// time added to berserkTimeLeft meanwhile lengthens the loop, and the red tint lasts as long as
  /// the mode.
  /// </summary>
  IEnumerator BerserkMode()
  {
    berserkTimeLeft=5;
    
    berserkMode = true;
    
    GetComponent<SpriteRenderer>().color = Color.red;
    while (berserkTimeLeft>0)
    {
      berserkTimeLeft-=0.5f;
      yield return new WaitForSeconds(0.5f);
    }

    berserkTimeLeft=0;
    
     berserkMode = false;
     GetComponent<SpriteRenderer>().color = Color.white;
  }
  
  IEnumerator StopTimerMode()
  {
    StopTimeLeft= 5;
    
    // The level timer stops counting and its text turns cyan. The text's previous colour is saved
    // and restored when the countdown reaches 0.
    GamePlayManager.instance.countTimer = false;

        var currentColor = UIAccess.instance.time.color;
         UIAccess.instance.time.color = Color.cyan;
    while (StopTimeLeft>0)
    {
      StopTimeLeft-=0.5f;
      yield return new WaitForSeconds(0.5f);
    }
      
    StopTimeLeft = 0;
         UIAccess.instance.time.color = currentColor;
        GamePlayManager.instance.countTimer= true;
  }

  IEnumerator ChangeSpeed()
  {
    // The speed before the boost is saved and restored at the end, so the +1.2 is undone exactly
    // once. speededUp keeps a second coroutine from stacking another boost.
    float currentSpeed= speed;
    speed += 1.2f;
    speededUp = true;
    while (speedUpTimeLeft > 0)
    {
      speedUpTimeLeft -= 0.5f;
      yield return new WaitForSeconds(0.5f);
    }
    speedUpTimeLeft = 0;
    speed = currentSpeed;
    speededUp = false;
  }

  /// <summary>
  /// The method counterpart of the right branch in Update. On a reversal it sets target right here,
  /// because Update clears change at its start before reading it, so the flag set here never
  /// reaches Update's retarget step.
  /// </summary>
  public void Right()
  {
    if (PlayerController.allowInput)
      {
        if (canMove)
        {
          if (isWall((int)curPos.x+1, (int)curPos.y)==false)
          {
            dir = Direction.right;
            nextDir = Direction.zero;
            offset = Vector3.right;
          }
          
        }
        else
        {
          if (dir == Direction.left)
          {
            if (isWall((int)curPos.x+1, (int)curPos.y)==false)
            {
              dir = Direction.right;
              nextDir = Direction.zero;
              offset = Vector3.right;
              change = true;
              if (isWall((int)curPos.x+(int)offset.x, (int)curPos.y+(int)offset.y)==false)
              {
                target = curPos + offset+ transform.localScale/2;
              }
            }
          
          }
          else
          {
            nextDir = Direction.right;
            offset2 = Vector3.right;
          }
       
        }
      }       
  }

  /// <summary>
  /// Mirrors Right for the left direction: it reverses at once only when walking right, and
  /// otherwise queues left.
  /// </summary>
  public void Left()
  {
    if (PlayerController.allowInput)
      {
        if (canMove)
        {
          if (isWall((int)curPos.x-1, (int)curPos.y)==false)
          {
            dir = Direction.left;
            nextDir = Direction.zero;
            offset = Vector3.left;
          }
          
        }
        else
        {
          if (dir == Direction.right)
          {
            if (isWall((int)curPos.x-1, (int)curPos.y)==false)
            {
              dir = Direction.left;
              nextDir = Direction.zero;
              offset = Vector3.left;
              if (isWall((int)curPos.x+(int)offset.x, (int)curPos.y+(int)offset.y)==false)
              {
                target = curPos + offset+ transform.localScale/2;
              }
              change = true;
            }
          
          }
          else
          {
            nextDir = Direction.left;
            offset2 = Vector3.left;
          }
       
        }
      }
  }

  /// <summary>
  /// Mirrors Right for the up direction: it reverses at once only when walking down, and otherwise
  /// queues up.
  /// </summary>
  public void Up()
  {
    if (PlayerController.allowInput)
      {
        if (canMove)
        {
          if (isWall((int)curPos.x, (int)curPos.y+1)==false)
          {
            dir = Direction.up;
            nextDir = Direction.zero;
            offset = Vector3.up;
          }
          
        }
        else
        {
          if (dir == Direction.down)
          {
            if (isWall((int)curPos.x, (int)curPos.y+1)==false)
            {
              dir = Direction.up;
              nextDir = Direction.zero;
              offset = Vector3.up;
              if (isWall((int)curPos.x+(int)offset.x, (int)curPos.y+(int)offset.y)==false)
              {
                target = curPos + offset+ transform.localScale/2;
              }
              change = true;
            }
          
          }
          else
          {
            nextDir = Direction.up;
            offset2 = Vector3.up;
          }
       
        }
      }
  }

  /// <summary>
  /// Mirrors Right for the down direction: it reverses at once only when walking up, and otherwise
  /// queues down.
  /// </summary>
  public void Down()
  {
    if (PlayerController.allowInput)
      {
        if (canMove)
        {
          if (isWall((int)curPos.x, (int)curPos.y-1)==false)
          {
            dir = Direction.down;
            nextDir = Direction.zero;
            offset = Vector3.down;
          }
          
        }
        else
        {
          if (dir == Direction.up)
          {
            if (isWall((int)curPos.x, (int)curPos.y-1)==false)
            {
              dir = Direction.down;
              nextDir = Direction.zero;
              offset = Vector3.down;
              if (isWall((int)curPos.x+(int)offset.x, (int)curPos.y+(int)offset.y)==false)
              {
                target = curPos + offset+ transform.localScale/2;
              }
              change = true;
            }
          
          }
          else
          {
            nextDir = Direction.down;
            offset2 = Vector3.down;
          }
       
        }
      }
  }

}
