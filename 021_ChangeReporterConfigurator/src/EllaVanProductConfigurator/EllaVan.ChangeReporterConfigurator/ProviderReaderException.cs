/*
 * Exception that records which provider failed. It copies the wrapped exception's message and
 * inner exception rather than keeping the wrapped exception itself as its inner exception. A null
 * exception argument makes the constructor throw NullReferenceException.
 */
using System;
namespace EllaVan.ChangeReporterConfigurator
{
    public class ProviderErrorException : Exception
    {
        private string _ProviderName = string.Empty;

        public ProviderErrorException(Exception exception, string providerName)
            : base(exception.Message, exception.InnerException)
        {
            ProviderName = providerName;
        }

        public string ProviderName 
        {
            get
            {
                return _ProviderName;
            }
            private set
            {
                _ProviderName = value;
            }
        }
    }
}
