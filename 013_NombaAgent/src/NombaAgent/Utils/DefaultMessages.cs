/// <summary>
/// Forwards straight to LocalizedMessages.GetLookupErrorMessage and adds no behavior of its own.
/// </summary>
static class DefaultMessages
{
    public static string GetLookupErrorMessage()
    {
        return LocalizedMessages.GetLookupErrorMessage();
    }
}
