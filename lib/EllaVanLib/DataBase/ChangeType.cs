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
        Deleted = Removed
    }
}
