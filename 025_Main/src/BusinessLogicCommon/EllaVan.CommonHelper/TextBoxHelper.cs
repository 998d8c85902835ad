/*
 * Inserts \r before each lone \n; for "a\nb", inserting at 1 shifts \n to 2, now preceded by \r,
 * so it is skipped.
 */
namespace EllaVan.CommonHelper
{
    public static class TextBoxHelper
    {
        public static string ConvertNewlineNToRN(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == '\n' && (i == 0 || str[i - 1] != '\r'))
                {
                    str = str.Insert(i, "\r");
                }
            }
            return str;
        }
    }
}
