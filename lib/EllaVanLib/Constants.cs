namespace EllaVanLib
{
    /// <summary>
    /// Names the products' own files share.
    /// </summary>
    public static class Constants
    {
        /// <summary>The root element of a product's session record.</summary>
        public const string ROOT_XML_NODE = "Session";
    }
}
