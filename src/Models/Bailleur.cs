namespace MyApi.Models
{
    /// <summary>
    /// Bailleur de fonds d'un projet.
    /// </summary>
    public class Bailleur
    {
        public int Id { get; set; }
        public string Designation { get; set; } = string.Empty;
        public string TypeBailleur { get; set; } = string.Empty;
        public string TypeFinancement { get; set; } = string.Empty;
    }
}
