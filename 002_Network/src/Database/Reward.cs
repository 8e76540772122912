namespace Database
{
    /// <summary>
    /// One reward of a recharge row, read from {id, param, carrer, effect}: the item id, its
    /// count, the career it is for (0 for every career) and whether it shows an effect.
    /// </summary>
    public class Reward
    {
        public int id;
        public int param;
        public int carrer;
        public bool effect;
    }
}
