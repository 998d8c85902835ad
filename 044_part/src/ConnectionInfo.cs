namespace UAVR.Common
{
    /// <summary>
    /// Undefined is 0, so a missing value reads as Undefined.
    /// </summary>
    public enum ServerConnectionResultEnum
    {
        /// <summary> not set / undefined </summary>
        Undefined,

        // WARNING. Change order or insert elements into the middle only with new version because this enumeration is stored in database!
        AgentInfoNotFound,

        Success,

        AuthenticationFailed,

        Unknown,

        Connected,

        /// <summary>
        /// New values go at the end so stored numbers keep their meaning.
        /// </summary>
        Unreachable
	}
}
