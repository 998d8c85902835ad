/// <summary>The agent's messages: those of its resources (<see cref="ResourceStrings"/>).</summary>
static class LocalizedMessages
{
    public static string GetLookupErrorMessage()
    {
        return ResourceStrings.GetLookupErrorFormat();
    }
}
