namespace MyApi.Models
{
    /// <summary>
    /// Déclaration définitive d'impôt d'un contribuable pour une année fiscale.
    /// </summary>
    public class DeclarationDefinitiveImpot
    {
        public int Id { get; set; }
        public string NIF { get; set; } = string.Empty;
        public string AnneeFiscale { get; set; } = string.Empty;
        public decimal RevenuImposable { get; set; }
        public decimal ImpotDu { get; set; }
        public decimal ImpotPaye { get; set; }
    }
}
