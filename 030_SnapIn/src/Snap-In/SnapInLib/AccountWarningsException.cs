using System;

namespace EllaVan.SnapInLib
{
    /// <summary>
    /// An account that may work but has an issue the user should confirm (see WarningReason).
    /// </summary>
    public class AccountWarningsException : Exception
    {
        private readonly AccountWarningReason warningReason;
        private readonly string originalError;

        public AccountWarningsException(AccountWarningReason warningReason, string message, string originalError)
            : base(message)
        {
            this.warningReason = warningReason;
            this.originalError = originalError;
        }

        public AccountWarningReason WarningReason
        {
            get { return warningReason; }
        }

        /// <summary>
        /// The error the check met, without the question put to the user.
        /// </summary>
        public string OriginalError
        {
            get { return originalError; }
        }
    }
}
