/*
 * Sends one HTML email per call over SMTP with MailKit. The MimeMessage is built from the bound
 * SmtpSettings, and a fresh connection is opened, authenticated and closed each time.
 */
using MimeKit;
using MyApi.IService;
using MyApi.Shared;
using MailKit.Net.Smtp;
using MailKit.Security;
using Microsoft.Extensions.Options;

namespace MyApi.Service
{
    public class SmtpEmailSender : IEmailSender
    {
        private readonly SmtpSettings _settings;

        public SmtpEmailSender(IOptions<SmtpSettings> settings)
        {
            _settings = settings.Value;
        }

        public async Task SendAsync(string to, string subject, string htmlBody)
        {
            // An empty or whitespace FromEmail falls back to the login user, so the sender address
            // defaults to the SMTP account.
            var fromEmail = string.IsNullOrWhiteSpace(_settings.FromEmail)
                ? _settings.User
                : _settings.FromEmail;

            var message = new MimeMessage();
            message.From.Add(new MailboxAddress(_settings.FromName, fromEmail));
            // MailboxAddress.Parse runs before connecting, so an unparseable recipient throws
            // without any network traffic.
            message.To.Add(MailboxAddress.Parse(to));
            message.Subject = subject;
            message.Body = new TextPart("html") { Text = htmlBody };

            // EnableSsl selects STARTTLS, which upgrades a plain connection after connecting;
            // false sends without encryption.
            var secureOption = _settings.EnableSsl
                ? SecureSocketOptions.StartTls
                : SecureSocketOptions.None;

            // The using declaration disposes the client even if connecting, authenticating or
            // sending throws. On the normal path DisconnectAsync(true) sends QUIT first.
            using var client = new SmtpClient();
            await client.ConnectAsync(_settings.Host, _settings.Port, secureOption);
            await client.AuthenticateAsync(_settings.User, _settings.Password);
            await client.SendAsync(message);
            await client.DisconnectAsync(true);
        }
    }
}
