namespace FSCRLib
{
    /// <summary>
    /// Names of FSCRLib's own files.
    /// </summary>
    public static class Constants
    {
        /// <summary>The root element of a session record.</summary>
        public const string ROOT_XML_NODE = "Session";
    }
}
