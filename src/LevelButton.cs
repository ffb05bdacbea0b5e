using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the level-select grid: the level's index and file name, and its three star
/// images.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public int levelNr;
    public string levelName;
    public Image star1;
    public Image star2;
    public Image star3;
}
