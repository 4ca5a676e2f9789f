using MyApi.Dtos;
using MyApi.Shared;
using System.Security.Claims;

namespace MyApi.IService
{
    /// <summary>
    /// Déclarations définitives d'impôt du contribuable connecté.
    /// </summary>
    public interface IDeclarationDefinitiveImpotService
    {
        Task<ServiceResult<IEnumerable<DeclarationDefinitiveImpotDto>>> GetDeclarationAsync(ClaimsPrincipal currentUser, string nif, string anneeFiscale);
    }
}
