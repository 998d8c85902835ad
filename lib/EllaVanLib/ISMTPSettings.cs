namespace EllaVanLib
{
    /// <summary>
    /// SMTP server settings that mailers are given.
    /// </summary>
    public interface ISMTPSettings
    {
        string SmtpPass { get; set; }
    }
}
