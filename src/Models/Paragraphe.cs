namespace MyApi.Models
{
    /// <summary>
    /// Paragraphe d'un article.
    /// </summary>
    public class Paragraphe
    {
        public string Id { get; set; } = string.Empty;
        public string Designation { get; set; } = string.Empty;
        public string ArticleId { get; set; } = string.Empty;
        public Article? Article { get; set; }
    }
}
