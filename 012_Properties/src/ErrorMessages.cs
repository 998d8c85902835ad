/// <summary>
/// Returns the lookup-error format string from the resource manager, unchanged.
/// </summary>
internal static class ErrorMessages
{
    public static string GetLookupErrorMessage()
    {
        return ResourceStrings.GetLookupErrorFormat();
    }
}
