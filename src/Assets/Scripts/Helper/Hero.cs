/*
 * Holds one hero's price, stars requirement, speed, strength and hp, plus whether the player owns
 * it.
 */
using UnityEngine;

namespace Assets.Scripts.Helper
{
    public class Hero
    {
        public int nr;
        public int price;
        public float speed;
        public int starsReq;
        public bool owned;
        public int strength;
        public int hp;

        public Hero(int nr, int price, float speed, int starsReq, int strength, int hp)
        {
            this.nr = nr;
            this.price = price;
            this.speed = speed;
            // Ownership is read from PlayerPrefsHandler for this nr once, when the object is
            // built.
            owned = PlayerPrefsHandler.GetOwnedHero(nr);
            this.starsReq = starsReq;
            this.strength = strength;
            this.hp = hp;
        }
    }
}
