/*
 * Static wrappers around Unity PlayerPrefs that read and write the player's progress as integers.
 * They cover overall gold and stars, per-level gold and stars, hero and weapon ownership flags and
 * selections, and a tutorial flag. Every getter relies on PlayerPrefs returning 0 for a missing
 * key, so an unset value reads as 0 or false.
 */
using UnityEngine;


namespace Assets.Scripts
{
  public static class PlayerPrefsHandler
  {
    //Get Methods
    
    public static int GetOverallGold ()
    {
      return PlayerPrefs.GetInt("gold");
    }
    public static int GetLevelGold ( int rankNr, int levelNr)
    {
      // The key is the rank, then "level_", then the level; e.g. rank 1, level 3 gives "1level_3".
      // LevelChoicePanel reads the same key for rank 1.
      return( PlayerPrefs.GetInt(rankNr + "level_" + levelNr));
    }
    public static int GetOverallStars ()
    {
      return( PlayerPrefs.GetInt("stars"));
    }
    public static int GetLevelStars (int levelNr)
    {
      return( PlayerPrefs.GetInt("level_" + levelNr + "stars"));
    }
    /// <summary>
    /// Each hero's ownership is stored under "Hero" plus its number, with 1 meaning owned. Any
    /// other value, including a missing key, reads as not owned.
    /// </summary>
    public static bool GetOwnedHero(int nr)
    {
      return PlayerPrefs.GetInt("Hero"+nr) == 1;
    }
    public static int GetCurrentHero()
    {
      // A stored 0, which is also what a missing key gives, is replaced by 1 before the return.
      // The first read therefore both yields hero 1 and saves it as the selection.
      int nr = PlayerPrefs.GetInt("Hero");
      if (nr == 0)
          PlayerPrefs.SetInt("Hero",1);  
      return PlayerPrefs.GetInt("Hero");
    }

    public static bool GetOwnedWeapon(int nr)
    {
      return PlayerPrefs.GetInt("Weapon"+nr) == 1;
    }
    public static int GetCurrentWeapon()
    {
      // Uses the same default as GetCurrentHero: weapon 1 is written and returned when no weapon
      // has been selected yet.
      int nr = PlayerPrefs.GetInt("Weapon");
      if (nr == 0)
          PlayerPrefs.SetInt("Weapon",1);  
      return PlayerPrefs.GetInt("Weapon");
    }

    public static void SetTutorialDone()
    {
      PlayerPrefs.SetInt("Tutorial",1);
    }
    public static bool GetTutorial()
    {
      return PlayerPrefs.GetInt("Tutorial")==1;
    }
    //Set Methods
    public static void SetCurrentHero(int nr)
    {
      PlayerPrefs.SetInt("Hero",nr);
    }
    public static void SetNewHero(int nr)
    {
      PlayerPrefs.SetInt("Hero"+nr,1);
    }

    public static void SetCurrentWeapon(int nr)
    {
      PlayerPrefs.SetInt("Weapon",nr);
    }
    public static void SetNewWeapon(int nr)
    {
      PlayerPrefs.SetInt("Weapon"+nr,1);
    }

    public static void SetLevelGold ( int rankNr, int levelNr,int newGold)
    {
      PlayerPrefs.SetInt(rankNr + "level_" + levelNr, newGold);
    }
   
    public static void SetOverallGold ( int newGold)
    {
      PlayerPrefs.SetInt("gold", newGold);
    }

    public static void SetOverallStars ( int newStars)
    {
      PlayerPrefs.SetInt("stars", newStars);
    }

    public static void SetLevelStars ( int levelNr,int newStars)
    {
      PlayerPrefs.SetInt("level_" + levelNr + "stars", newStars);
    }
    
  }
}
