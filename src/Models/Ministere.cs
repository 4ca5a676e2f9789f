namespace MyApi.Models
{
    /// <summary>
    /// Ministère, identifié par son code.
    /// </summary>
    public class Ministere
    {
        public string Id { get; set; } = string.Empty;
        public string Designation { get; set; } = string.Empty;
    }
}
