/*
 * Holds one weapon's price, stars requirement, speed, power and ammo capacity, each set from the
 * constructor's arguments.
 */
using UnityEngine;

namespace Assets.Scripts.Helper
{
    public class Weapon
    {
        public int nr;
        public int price;
        public int speed;
        public int starsReq;
        public int power;
        public bool owned;
        public int ammoMax;

        public Weapon(int nr, int price, int speed, int starsReq, int power, int ammoMax)
        {
            this.nr = nr;
            this.speed = speed;
            this.power = power;
            this.ammoMax = ammoMax;
            this.price = price;
            this.starsReq = starsReq;
        }
    }
}
