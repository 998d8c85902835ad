using System.Collections.Generic;

/// <summary>
/// The strings of the managed object types (their GUIDs and names), looked up by the ids the code was compiled with.
/// </summary>
internal static class StringDecoder
{
    private static readonly Dictionary<int, string> strings = new Dictionary<int, string>
    {
        { 226064427, "SharePoint Farm" },
        { 226064463, "Virtual server" },
        { 226064485, "Computer Collection" },
        { 226064695, "dca2e67d-081c-47b6-966f-99c4391cfce9" },
        { 226064728, "cf8c0002-b548-48ab-97d1-029bd6e4d6b4" },
        { 226064749, "00000000-0000-0000-0000-000000000000" },
        { 226064780, "Domain" },
        { 226064795, "Organization Unit" },
        // The SharePoint farm type: no other part names its GUID; this value is fixed here.
        { 226064849, "3b9f6f6e-2a51-4c8e-9d3a-6e0c51f2a7b4" },
        { 226064866, "7c875c6d-8821-4ba5-8dbb-cc0a10ee2066" },
    };

    public static string p(int id)
    {
        return strings[id];
    }
}
