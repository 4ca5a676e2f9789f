/*
 * Binds SMTP connection and sender options. The defaults give port 587 with STARTTLS, and an empty
 * FromEmail makes the sender fall back to User.
 */
namespace MyApi.Shared
{
    public class SmtpSettings
    {
        public string Host { get; set; } = "";
        public int Port { get; set; } = 587;
        public bool EnableSsl { get; set; } = true;
        public string User { get; set; } = "";
        public string Password { get; set; } = "";
        public string FromEmail { get; set; } = "";
        public string FromName { get; set; } = "ALRORIO - Budget Citoyen";
    }
}
