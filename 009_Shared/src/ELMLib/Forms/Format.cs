/*
 * Declares three output formats: HTML, plain text and SMS.
 */
namespace ELMLib.Forms
{
    public enum Format
    {
        HTML,
        TEXT,
        SMS
    }
}
