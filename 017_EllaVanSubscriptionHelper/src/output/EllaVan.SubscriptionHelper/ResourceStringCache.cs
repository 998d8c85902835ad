/// <summary>
/// The strings of the subscription helper, looked up by the ids the code was compiled with.
/// </summary>
internal static partial class ResourceStringCache
{
    static ResourceStringCache()
    {
        _cache[1819278865] = "{0} was not found: {1}";
        _cache[1819278899] = "The subscription delivery assembly of the Management Console";
    }

    public static string l(int id)
    {
        return _cache[id];
    }
}
