namespace MyApi.Models
{
    /// <summary>
    /// Projet d'investissement.
    /// </summary>
    public class Projet
    {
        public int Id { get; set; }
        public string Designation { get; set; } = string.Empty;
        public int ProgrammeId { get; set; }
        public Programme Programme { get; set; } = null!;
    }
}
