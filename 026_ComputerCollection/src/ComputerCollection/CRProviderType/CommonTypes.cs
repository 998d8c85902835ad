namespace EllaVan.ChangeReporterCommonTypes
{
    /// <summary>Names the console's processes share.</summary>
    public static class Const
    {
        /// <summary>The shared memory through which a view tells the console's other processes that a managed object changed.</summary>
        public const string SHARED_MEMORY = "EllaVanChangeReporterState";
    }

    /// <summary>The state written into <see cref="Const.SHARED_MEMORY"/>.</summary>
    public enum StateObject
    {
        None = 0,
        Updated = 1
    }
}
