using System;

namespace EllaVan.ChangeReporterSessionProvider
{
    /// <summary>
    /// ssSuccess is 0, so an unset status reads as success.
    /// </summary>
    enum SessionStatus
    {
        ssSuccess = 0,
        ssError = 1,
        ssWarning = 2
    }

    /// <summary>
    /// Internal to this assembly, since no access modifier is given.
    /// </summary>
    interface IChangeReporterSession
    {
        string Name { get; }
        string Description { get; }
        SessionStatus Status { get; }//Status of the session
        /// <summary>
        /// Meaningful when Status is ssError.
        /// </summary>
        string ErrorText { get; } //Contains error information, in case of errors
        string ManagedObjectType { get; }
        DateTime DateTimeGenerated { get; }
    }
}
