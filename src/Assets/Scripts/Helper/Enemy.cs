/*
 * Holds the stats for one enemy tier; Grid copies hp, speed, gold and strength onto each spawned
 * enemy and shows nr as its text.
 */
using UnityEngine;

namespace Assets.Scripts.Helper
{
    public class Enemy
    {
        public int nr;
        public int hp;
        public float speed;
        public int gold;
        public int strength;
        public Enemy(int nr, int hp, float speed, int gold, int strength)
        {
            this.nr = nr;
            this.hp = hp;
            this.speed = speed;
            this.gold = gold;
            this.strength = strength;
        }
    }
}
