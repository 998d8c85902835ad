namespace EllaVanLib
{
    /// <summary>
    /// SMTP server settings that mailers are given.
    /// </summary>
    public interface ISMTPSettings
    {
        string SmtpPass { get; set; }
        string SmtpServer { get; }
        int SmtpPort { get; }
        string SmtpFrom { get; }
        bool SmtpAuth { get; }
        string SmtpUserName { get; }
        bool SmtpUseSSL { get; }
        bool UseSSLImplicit { get; }
    }
}
