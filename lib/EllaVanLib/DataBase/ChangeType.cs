namespace EllaVanLib.DataBase
{
    /// <summary>
    /// Kind of a change written to the reports database.
    /// </summary>
    public enum ChangeType
    {
        Added = 0,
        Modified = 1,
        Removed = 2,
        Changed = Modified,
        Deleted = Removed,
        // The names of the snapshot comparer (SQLCR): an object found only in the first file, only in the second, a changed one.
        ctAdd = Added,
        ctDelete = Removed,
        ctGeneric = Modified
    }
}
