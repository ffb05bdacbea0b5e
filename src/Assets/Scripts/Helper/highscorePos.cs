using System;

namespace Assets.Scripts.Helper
{
    /// <summary>
    /// One slot of a level's high score table. Sorting puts the best first: the higher score, and
    /// for equal scores the lower time.
    /// </summary>
    public class highscorePos : IComparable<highscorePos>
    {
        public int score;
        public float time;

        public int CompareTo(highscorePos other)
        {
            if (score != other.score)
            {
                return other.score.CompareTo(score);
            }
            return time.CompareTo(other.time);
        }
    }
}
