namespace MyApi.IService
{
    /// <summary>
    /// Envoi d'un message HTML.
    /// </summary>
    public interface IEmailSender
    {
        Task SendAsync(string to, string subject, string htmlBody);
    }
}
