using MyApi.Dtos;
using MyApi.Shared;
using System.Security.Claims;

namespace MyApi.IService
{
    /// <summary>
    /// Dépenses d'une année fiscale.
    /// </summary>
    public interface IDepenseService
    {
        Task<ServiceResult<DepenseGlobalAnneeFiscaleDto>> GetGlobalAnneeFiscaleAsync(string anneeFiscale);
        Task<ServiceResult<IEnumerable<DepenseMinistereParArticleDto>>> GetParMinistereAsync(string anneeFiscale, string ministereId);
        Task<ServiceResult<IEnumerable<DepenseParArticleDto>>> GetTotalParArticleAsync(string anneeFiscale);
        Task<ServiceResult<IEnumerable<DepenseParPeriodeAllocartionDto>>> GetParPeriodeAllocationAsync(string anneeFiscale);
        Task<ServiceResult<IEnumerable<DepenseMinistereParAlineaDto>>> GetMinistereParAlineaAsync(ClaimsPrincipal currentUser, string anneeFiscale, string ministereId);
        Task<ServiceResult<IEnumerable<DepenseMinistereParSectionDto>>> GetMinistereParSectionAsync(ClaimsPrincipal currentUser, string anneeFiscale, string ministereId);
    }
}
