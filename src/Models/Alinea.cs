namespace MyApi.Models
{
    /// <summary>
    /// Alinéa d'un paragraphe, la ligne budgétaire la plus fine.
    /// </summary>
    public class Alinea
    {
        public int Id { get; set; }
        public string Designation { get; set; } = string.Empty;
        public string ParagrapheId { get; set; } = string.Empty;
        public Paragraphe? Paragraphe { get; set; }
    }
}
