namespace sessioninterfaces
{
    /// <summary>
    /// Names of the application shown to the user.
    /// </summary>
    public static class App
    {
        public const string appDisplayName = "EllaVan Change Reporter";
    }
}
