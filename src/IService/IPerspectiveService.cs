using MyApi.Dtos;
using MyApi.Shared;

namespace MyApi.IService
{
    /// <summary>
    /// Évolution du budget au fil des années.
    /// </summary>
    public interface IPerspectiveService
    {
        Task<ServiceResult<PerspectiveBudgetTotalParAnneeDto>> GetBudgetTotalParAnneeAsync();
        Task<ServiceResult<PerspectiveBudgetArticleDto>> GetBudgetTotalParArticleAsync(string articleId);
        Task<ServiceResult<PerspectiveBudgetAnneeDto>> GetBudgetAnneeAsync(string ministereId);
        Task<ServiceResult<PerspectiveBudgetPeriodeAllocationDto>> GetBudgetPeriodeAsync(string ministereId, int periode);
        Task<ServiceResult<PerspectiveBudgetSectionDto>> GetBudgetSectionAsync(string sectionId);
    }
}
