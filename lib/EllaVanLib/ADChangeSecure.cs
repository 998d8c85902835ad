namespace EllaVanLib
{
    /// <summary>The base of the classes that read Active Directory for an agent (the NOMBA agent's name resolvers).</summary>
    public abstract class ADChangeSecure
    {
    }
}
