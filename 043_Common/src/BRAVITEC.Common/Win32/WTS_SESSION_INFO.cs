namespace WTS
{
    /// <summary>
    /// Флаг для определения одной сессии или всех
    /// </summary>
  public enum SessionNotificationFlags
  {
    /// <summary>
    /// This Session
    /// </summary>
    ThisSession = 0,
    /// <summary>
    /// All Sessions
    /// </summary>
    AllSessions = 1
  }

  /// <summary>
  /// Информация о сессии
  /// </summary>
  public struct WTS_SESSION_INFO
  {
    /// <summary>
    /// Field order and types must match the native layout; reordering breaks marshaling.
    /// </summary>
    public int SessionID;
    /// <summary>
    /// LPTStr uses the platform's default character width.
    /// </summary>
    [System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.LPTStr)]
    public string WinStationName;
    public WTS_CONNECTSTATE_CLASS State;

  }
}
