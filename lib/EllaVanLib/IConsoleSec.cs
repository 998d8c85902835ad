namespace EllaVanLib
{
    /// <summary>
    /// Exports the name of the console's secret (its private data key in the LSA).
    /// </summary>
    public interface IConsoleSec
    {
        string Sec { get; }
    }
}
