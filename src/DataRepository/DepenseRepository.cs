/*
 * Computes spending totals for one fiscal year, with the grouping and summing done by the database
 * through EF Core. Every query starts from DepensesDeLAnnee, which filters Depenses by year
 * without change tracking. Queries then narrow by ministry where asked and group by year, article,
 * allocation period, alinea or section. Each group sums the allocated, committed and spent
 * amounts. The two per-article queries share ParArticleAsync, whose generic parameter lets one
 * projection fill either DTO type.
 */
using Microsoft.EntityFrameworkCore;
using MyApi.Data;
using MyApi.Dtos;
using MyApi.Enums;
using MyApi.IDataRepository;
using MyApi.Models;

namespace MyApi.DataRepository
{
    /// <summary>
    /// Repository pour les dépenses d'une année fiscale, regroupées côté base de données.
    /// </summary>
    public class DepenseRepository : IDepenseRepository
    {
        private readonly AppDbContext _context;
        private readonly ILogger<DepenseRepository> _logger;

        public DepenseRepository(AppDbContext context, ILogger<DepenseRepository> logger)
        {
            _context = context;
            _logger = logger;
        }

        /// <summary>
        /// Null quand l'année n'a aucune dépense.
        /// </summary>
        public async Task<DepenseGlobalAnneeFiscaleDto?> GetDepenseGlobalAnneeFiscaleAsync(string anneeFiscale)
        {
            // The rows are already filtered to one year, so grouping by year yields at most one
            // group and FirstOrDefaultAsync returns it or null. Ministries are counted distinct:
            // two rows for ministry A and one for B give NombreMinistere 2.
            return await DepensesDeLAnnee(anneeFiscale)
                .GroupBy(d => d.AnneeFiscale)
                .Select(g => new DepenseGlobalAnneeFiscaleDto
                {
                    AnneeFiscale = g.Key,
                    NombreMinistere = g.Select(d => d.MinistereId).Distinct().Count(),
                    TotalMontantAlloue = g.Sum(d => d.MontantAlloue),
                    TotalMontantEngage = g.Sum(d => d.MontantEngage),
                    TotalMontantDepense = g.Sum(d => d.MontantDepense)
                })
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Filtering by ministry before ParArticleAsync keeps the same article grouping but sums
        /// only that ministry's rows.
        /// </summary>
        public async Task<IEnumerable<DepenseMinistereParArticleDto>> GetDepensesParMinistereAsync(string anneeFiscale, string ministereId)
        {
            return await ParArticleAsync<DepenseMinistereParArticleDto>(
                DepensesDeLAnnee(anneeFiscale).Where(d => d.MinistereId == ministereId));
        }

        public async Task<IEnumerable<DepenseParArticleDto>> GetDepenseTotalParArticleAsync(string anneeFiscale)
        {
            return await ParArticleAsync<DepenseParArticleDto>(DepensesDeLAnnee(anneeFiscale));
        }

        /// <summary>
        /// Une entrée par période d'allocation, dans l'ordre des périodes ; Mois est la période
        /// fiscale correspondante.
        /// </summary>
        public async Task<IEnumerable<DepenseParPeriodeAllocartionDto>> GetDepenseParPeriodeAllocationAsync(string anneeFiscale)
        {
            // Groups are ordered by the stored period number, and that number is cast straight to
            // PeriodeFiscale, so 4 comes out as Janvier and 13 as Correction. A stored value
            // outside 1 to 13 becomes an unnamed enum value rather than an error. AnneeFiscale is
            // taken from the parameter because the group key holds only the period.
            return await DepensesDeLAnnee(anneeFiscale)
                .GroupBy(d => d.PeriodeAllocation)
                .OrderBy(g => g.Key)
                .Select(g => new DepenseParPeriodeAllocartionDto
                {
                    Mois = (PeriodeFiscale)g.Key,
                    AnneeFiscale = anneeFiscale,
                    MontantAlloue = g.Sum(d => d.MontantAlloue),
                    MontantEngage = g.Sum(d => d.MontantEngage),
                    MontantDepense = g.Sum(d => d.MontantDepense)
                })
                .ToListAsync();
        }

        public async Task<IEnumerable<DepenseMinistereParAlineaDto>> GetDepensesMinistereParAlineaAsync(string anneeFiscale, string ministereId)
        {
            // The alinea designation sits in the group key so it can be projected. Entries are
            // ordered by alinea id.
            return await DepensesDeLAnnee(anneeFiscale)
                .Where(d => d.MinistereId == ministereId)
                .GroupBy(d => new { d.AlineaId, d.Alinea!.Designation })
                .OrderBy(g => g.Key.AlineaId)
                .Select(g => new DepenseMinistereParAlineaDto
                {
                    AlineaId = g.Key.AlineaId,
                    AlineaDesignation = g.Key.Designation,
                    MontantAlloue = g.Sum(d => d.MontantAlloue),
                    MontantEngage = g.Sum(d => d.MontantEngage),
                    MontantDepense = g.Sum(d => d.MontantDepense)
                })
                .ToListAsync();
        }

        /// <summary>
        /// La section se trouve par Depense -> Direction -> Section.
        /// </summary>
        public async Task<IEnumerable<DepenseMinistereParSectionDto>> GetDepensesMinistereParSectionAsync(string anneeFiscale, string ministereId)
        {
            // The grouping follows two navigations, Direction then Section, which EF translates
            // into joins. Entries are ordered by section id.
            return await DepensesDeLAnnee(anneeFiscale)
                .Where(d => d.MinistereId == ministereId)
                .GroupBy(d => new { d.Direction.SectionId, d.Direction.Section.Designation })
                .OrderBy(g => g.Key.SectionId)
                .Select(g => new DepenseMinistereParSectionDto
                {
                    SectionId = g.Key.SectionId,
                    SectionDesignation = g.Key.Designation,
                    MontantAlloue = g.Sum(d => d.MontantAlloue),
                    MontantEngage = g.Sum(d => d.MontantEngage),
                    MontantDepense = g.Sum(d => d.MontantDepense)
                })
                .ToListAsync();
        }

        /// <summary>
        /// Une entrée par article (Depense -> Alinea -> Paragraphe -> Article), dans l'ordre des
        /// articles.
        /// </summary>
        private static async Task<List<T>> ParArticleAsync<T>(IQueryable<Depense> depenses) where T : DepenseParArticleDto, new()
        {
            // Article id and designation are reached through three navigations inside the query,
            // so EF joins Alinea, Paragraphe and Article. The base-class and new() constraints let
            // this single projection build either per-article DTO.
            return await depenses
                .GroupBy(d => new { d.Alinea!.Paragraphe!.Article!.Id, d.Alinea.Paragraphe.Article.Designation })
                .OrderBy(g => g.Key.Id)
                .Select(g => new T
                {
                    ArticleId = g.Key.Id,
                    ArticleDesignation = g.Key.Designation,
                    MontantAlloue = g.Sum(d => d.MontantAlloue),
                    MontantEngage = g.Sum(d => d.MontantEngage),
                    MontantDepense = g.Sum(d => d.MontantDepense)
                })
                .ToListAsync();
        }

        /// <summary>
        /// The query is only composed here, not run, so callers add their own Where and GroupBy
        /// before it executes. AsNoTracking fits these read-only aggregates.
        /// </summary>
        private IQueryable<Depense> DepensesDeLAnnee(string anneeFiscale)
            => _context.Depenses.AsNoTracking().Where(d => d.AnneeFiscale == anneeFiscale);
    }
}
