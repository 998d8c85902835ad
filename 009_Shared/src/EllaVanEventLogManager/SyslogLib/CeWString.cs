/*
 * Defines event type flags, filter collection kinds, filter criterion flags and rule kinds.
 */
namespace ELMLib
{
  /// <summary>
  /// Each value is a separate bit, so types combine, e.g. error | warning = 0x0003, and NONE (0)
  /// means no type.
  /// </summary>
  [System.Serializable()]
  [System.Flags]
  public enum EventType : int
  {
    NONE = 0,
    EVENTLOG_ERROR_TYPE = 0x0001,
    EVENTLOG_WARNING_TYPE = 0x0002,
    EVENTLOG_INFORMATION_TYPE = 0x0004,
    EVENTLOG_AUDIT_SUCCESS = 0x0008,
    EVENTLOG_AUDIT_FAILURE = 0x0010
  }

  /// <summary>
  /// Numbering starts at 1, so a default value of 0 matches no named member.
  /// </summary>
  public enum FilterCollectionType : int
  {
    ftAlerting = 1,
    ftIncluding = 2,
    ftExcluding = 3,
    ftDB = 4,
    ftOther = 5
  }


  /// <summary>
  /// Each bit marks one criterion in use; setting all twelve gives 4095.
  /// </summary>
  [System.Serializable()]
  [System.Flags]
  public enum FilterFlags
  {
    NONE = 0,

    FILTER_USE_TIME_BEGIN = 1,
    FILTER_USE_TIME_END = 2,
    FILTER_USE_EVENT_ID = 4,
    FILTER_USE_EVENT_TYPE = 8,
    FILTER_USE_CATEGORY = 16,
    FILTER_USE_SOURCE = 32,
    FILTER_USE_USER = 64,
    FILTER_USE_COMPUTER = 128,
    FILTER_USE_STRINGS = 256,
    FILTER_USE_EVENTLOG = 512,
    FILTER_USE_LEVEL = 1024,
    FILTER_USE_KEYWORDS = 2048
  }

  public enum RuleType
  {
    Archiving = 0,
    RealTimeAlerts = 1,
    NLR = 2,
    DataBase = 3,
  }
}
