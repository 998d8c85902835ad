/*
 * Supplies a default text value taken from the resource string table by a fixed numeric key.
 */
using System.Windows.Forms;

public static class DefaultValues
{
    public static string GetDefaultValue()
    {
        string value = ResourceStrings.ur(2107472357);
        return  value;
    }
}
