namespace Database
{
    /// <summary>
    /// One item reward of a task or task group row: item id and how many.
    /// </summary>
    public class RewardItem
    {
        public int m_index;
        public int m_num;
    }

    /// <summary>
    /// One equipment reward of a task or task group row; only the career it names receives it.
    /// </summary>
    public class RewardEquip
    {
        public int m_index;
        public int m_career;
    }
}
