namespace MyApi.Models
{
    /// <summary>
    /// Dépense d'une année fiscale et d'une période d'allocation, chargée par le bureau du budget.
    /// </summary>
    public class Depense
    {
        public int Id { get; set; }
        public string AnneeFiscale { get; set; } = string.Empty;
        public int PeriodeAllocation { get; set; }
        public string MinistereId { get; set; } = string.Empty;
        public Ministere? Ministere { get; set; }
        public int AlineaId { get; set; }
        public Alinea? Alinea { get; set; }
        public int DirectionId { get; set; }
        public Direction Direction { get; set; } = null!;
        public decimal MontantAlloue { get; set; }
        public decimal MontantEngage { get; set; }
        public decimal MontantDepense { get; set; }
    }
}
