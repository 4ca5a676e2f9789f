namespace MyApi.Models
{
    /// <summary>
    /// Un projet mené dans une commune pendant une année fiscale.
    /// </summary>
    public class ProjetExercice
    {
        public int Id { get; set; }
        public int ProjetId { get; set; }
        public Projet Projet { get; set; } = null!;
        public int CommuneId { get; set; }
        public Commune Commune { get; set; } = null!;
        public string AnneeFiscale { get; set; } = string.Empty;
    }
}
