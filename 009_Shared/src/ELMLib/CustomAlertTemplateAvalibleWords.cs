/*
 * Enumerates the event fields, three numbered strings and the alert name that a custom alert
 * template can name.
 */
namespace ELMLib
{

    public enum CustomAlertTemplateAvalibleWords
    {
        DateTime,
        EventLogName,
        EventID,
        EventType,
        EventCategory,
        EventSource,
        Computer,
        User,
        AppServer,
        String1,
        String2,
        String3,
        Description,
        AlertName
    }
}
