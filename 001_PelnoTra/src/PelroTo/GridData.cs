namespace PelroTo
{
    /// <summary>
    /// Values shared by the path grid's cell lookups.
    /// </summary>
    public static class GridData
    {
        // The cell id a grid lookup gives for a position off the grid.
        public const int kInvalidCellID = -1;
    }
}
