using MyApi.Dtos;

namespace MyApi.IDataRepository
{
    /// <summary>
    /// Requêtes sur les dépenses d'une année fiscale.
    /// </summary>
    public interface IDepenseRepository
    {
        Task<DepenseGlobalAnneeFiscaleDto?> GetDepenseGlobalAnneeFiscaleAsync(string anneeFiscale);
        Task<IEnumerable<DepenseMinistereParArticleDto>> GetDepensesParMinistereAsync(string anneeFiscale, string ministereId);
        Task<IEnumerable<DepenseParArticleDto>> GetDepenseTotalParArticleAsync(string anneeFiscale);
        Task<IEnumerable<DepenseParPeriodeAllocartionDto>> GetDepenseParPeriodeAllocationAsync(string anneeFiscale);
        Task<IEnumerable<DepenseMinistereParAlineaDto>> GetDepensesMinistereParAlineaAsync(string anneeFiscale, string ministereId);
        Task<IEnumerable<DepenseMinistereParSectionDto>> GetDepensesMinistereParSectionAsync(string anneeFiscale, string ministereId);
    }
}
