static class DefaultMessages
{
    public static string GetDefaultMessage()
    {
        return LocalizedMessages.GetTertiaryMessage();
    }
}
