/*
 * Carries one tax declaration's figures as the repository projects them: the NIF and fiscal year,
 * with taxable income, tax due and tax paid.
 */
namespace MyApi.Dtos
{
    /// <summary>
    /// Déclaration définitive d'impôt d'un contribuable.
    /// </summary>
    public class DeclarationDefinitiveImpotDto
    {
        public string NIF { get; set; } = string.Empty;
        public string AnneeFiscale { get; set; } = string.Empty;
        public decimal RevenuImposable { get; set; }
        public decimal ImpotDu { get; set; }
        public decimal ImpotPaye { get; set; }
    }
}
