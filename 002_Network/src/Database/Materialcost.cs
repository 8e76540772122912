namespace Database
{
    /// <summary>
    /// One cost of an upgrade read from a data row's {id, needNum} pair: an item or equipment id
    /// (a negative id names a currency) and how many are needed.
    /// </summary>
    public class Materialcost
    {
        public int id;
        public int needNum;
    }
}
