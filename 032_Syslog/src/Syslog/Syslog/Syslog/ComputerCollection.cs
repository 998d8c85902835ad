namespace EllaVan.ComputerCollection
{
    /// <summary>
    /// A computer collection, as the syslog options name it (the list their loader returns).
    /// </summary>
    public class ComputerCollection
    {
    }
}
