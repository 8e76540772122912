namespace Database
{
    /// <summary>
    /// One battle property bonus read from a data row's {id, value, calcType} triple: the property
    /// id, its amount, and whether the amount is a rate (true) or a flat value (false).
    /// </summary>
    public class TProperty
    {
        public int id;
        public float value;
        public bool calcType;
    }
}
