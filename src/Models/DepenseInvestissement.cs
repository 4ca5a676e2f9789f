namespace MyApi.Models
{
    /// <summary>
    /// Financement d'un projet par un bailleur pour une année fiscale.
    /// </summary>
    public class DepenseInvestissement
    {
        public int Id { get; set; }
        public int ProjetId { get; set; }
        public string AnneeFiscale { get; set; } = string.Empty;
        public int BailleurId { get; set; }
        public Bailleur Bailleur { get; set; } = null!;
        public decimal MontantAlloue { get; set; }
        public decimal MontantAutorise { get; set; }
    }
}
