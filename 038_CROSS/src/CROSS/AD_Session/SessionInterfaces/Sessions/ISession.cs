namespace sessioninterfaces.Sessions
{
    /// <summary>
    /// A provider's collected session (snapshot), as the session lists hold it.
    /// </summary>
    public interface ISession
    {
    }
}
