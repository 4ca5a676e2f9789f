using MyApi.Dtos;

namespace MyApi.IDataRepository
{
    /// <summary>
    /// Requêtes sur les déclarations définitives d'impôt.
    /// </summary>
    public interface IDeclarationDefinitiveImpotRepository
    {
        Task<IEnumerable<DeclarationDefinitiveImpotDto>> GetDeclarationDefinitiveImpotAsync(string nif, string anneeFiscale);
    }
}
