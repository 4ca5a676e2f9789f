namespace MyApi.Models
{
    /// <summary>
    /// Article budgétaire, code d'un caractère.
    /// </summary>
    public class Article
    {
        public string Id { get; set; } = string.Empty;
        public string Designation { get; set; } = string.Empty;
    }
}
