namespace sessioninterfaces
{
    /// <summary>
    /// Formats names (of alerts, plans, ...) for the texts they are shown in.
    /// </summary>
    public static class NameConvertor
    {
        public static string FormatName(object name)
        {
            return FormatName(name, NameFormat.Plain);
        }

        public static string FormatName(object name, NameFormat format)
        {
            string text = name == null ? string.Empty : name.ToString();
            if (format == NameFormat.Plain)
                text = text.Replace("&&", "\u0001").Replace("&", string.Empty).Replace("\u0001", "&").Trim();
            return text;
        }
    }
}
