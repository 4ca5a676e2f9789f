using MyApi.Dtos;

namespace MyApi.IDataRepository
{
    /// <summary>
    /// Requêtes de perspective (évolution dans le temps).
    /// </summary>
    public interface IPerspectiveRepository
    {
        Task<PerspectiveBudgetTotalParAnneeDto> GetPerspectiveBudgetTotalParAnneeAsync();
        Task<PerspectiveBudgetArticleDto?> GetPerspectiveBudgetTotalParArticleAsync(string articleId);
        Task<PerspectiveBudgetAnneeDto?> GetPerspectiveBudgetAnneeAsync(string ministereId);
        Task<PerspectiveBudgetPeriodeAllocationDto?> GetPerspectiveBudgetPeriodeAsync(string ministereId, int periode);
        Task<PerspectiveBudgetSectionDto?> GetPerspectiveBudgetSectionAsync(string sectionId);
    }
}
