using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// One maze read from a map file: its number and name, the gold thresholds of its three
    /// stars, the map codes by [x, y] with y counted from the bottom, and the start cell.
    /// </summary>
    public class Level
    {
        public int nr;
        public string levelName;
        public float star1;
        public float star2;
        public float star3;
        public int[,] map;
        public Vector2 startPoint;
        /// <summary>
        /// Level 1 is open from the start; each later level asks two more stars.
        /// </summary>
        public int requiredStars;

        public Level(int nr, string levelName, float star1, float star2, float star3, int width, int height, int[,] map, Vector2 startPoint)
        {
            this.nr = nr;
            this.levelName = levelName;
            this.star1 = star1;
            this.star2 = star2;
            this.star3 = star3;
            this.map = map;
            this.startPoint = startPoint;
            requiredStars = 2 * (nr - 1);
        }
    }
}
