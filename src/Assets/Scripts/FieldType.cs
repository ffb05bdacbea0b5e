namespace Assets.Scripts
{
    /// <summary>
    /// The map codes of a level file.
    /// </summary>
    public enum FieldType
    {
        Wall = 1,
        Coin = 2,
        Finish = 3,
        Ammo = 4,
        Tile = 5,
        Start = 6,
        Enemy = 7,
        Boots = 8,
        Timer = 9,
        Berserk = 11
    }
}
