/*
 * Builds year-by-year budget histories from the Depenses table, either across all ministries or
 * narrowed to one article, one ministry, one ministry in one allocation period, or one section.
 * The all-years total is grouped and summed in the database. Every narrowed variant instead loads
 * the matching rows with their parent entity and returns null when none match. It then groups them
 * by AnneeFiscale in memory, sorts ascending and sums the allocated, committed and spent amounts.
 * Because the filter fixes the parent, every loaded row shares it, and its designation is read
 * from the first row.
 */
using Microsoft.EntityFrameworkCore;
using MyApi.Data;
using MyApi.Dtos;
using MyApi.Enums;
using MyApi.Helper;
using MyApi.IDataRepository;

namespace MyApi.DataRepository
{
    /// <summary>
    /// Repository pour les requêtes de perspective (évolution dans le temps)
    /// </summary>
    public class PerspectiveRepository : IPerspectiveRepository
    {
        private readonly AppDbContext _context;
        private readonly ILogger<PerspectiveRepository> _logger;

        public PerspectiveRepository(AppDbContext context, ILogger<PerspectiveRepository> logger)
        {
            _context = context;
            _logger = logger;
        }

        /// <summary>
        /// The whole aggregation is translated to SQL, so only one row per fiscal year comes back.
        /// NombreMinistere counts distinct ministries with at least one expense that year, so rows
        /// for ministries A, A and B give 2. An empty table yields an empty list with a count of 0,
        /// never null.
        /// </summary>
        public async Task<PerspectiveBudgetTotalParAnneeDto> GetPerspectiveBudgetTotalParAnneeAsync()
        {
            // Regrouper par année fiscale côté base de données
            var evolution = await _context.Depenses
                .AsNoTracking()
                .GroupBy(d => d.AnneeFiscale)
                .Select(g => new EvolutionBudgetAnneeDto
                {
                    AnneeFiscale = g.Key,
                    NombreMinistere = g.Select(d => d.MinistereId).Distinct().Count(),
                    TotalMontantAlloue = g.Sum(d => d.MontantAlloue),
                    TotalMontantEngage = g.Sum(d => d.MontantEngage),
                    TotalMontantDepense = g.Sum(d => d.MontantDepense)
                })
                .OrderBy(e => e.AnneeFiscale)
                .ToListAsync();

            // There is one group per fiscal year, so this count is the number of distinct years.
            return new PerspectiveBudgetTotalParAnneeDto
            {
                NombreAnneeFiscale = evolution.Count,
                EvolutionAnnuelle = evolution
            };
        }

        /// <summary>
        /// Loads every expense reachable through the Alinea, Paragraphe and Article chain and
        /// aggregates it in memory. Unlike the global total, no NombreMinistere is computed here.
        /// </summary>
        public async Task<PerspectiveBudgetArticleDto?> GetPerspectiveBudgetTotalParArticleAsync(string articleId)
        {
            var depenses = await _context.Depenses
                .AsNoTracking()
                .Include(d => d.Alinea)!.ThenInclude(a => a!.Paragraphe)!.ThenInclude(p => p!.Article)
                .Where(d => d.Alinea!.Paragraphe!.Article!.Id == articleId)
                .ToListAsync();

            // An article with no expenses yields null rather than an empty evolution.
            if (!depenses.Any())
                return null;

            // Every loaded row matched the same article, so the first one is enough. The
            // null-conditional chain falls back to an empty designation if a link is absent.
            var article = depenses.First().Alinea?.Paragraphe?.Article;

            // Grouping runs after ToListAsync, in memory. Rows tagged with years B, A and B give
            // two entries, A then B, with B's two rows summed.
            var evolution = depenses
                .GroupBy(d => d.AnneeFiscale)
                .OrderBy(g => g.Key)
                .Select(g => new EvolutionBudgetArticleAnneeDto
                {
                    AnneeFiscale = g.Key,
                    TotalMontantAlloue = g.Sum(d => d.MontantAlloue),
                    TotalMontantEngage = g.Sum(d => d.MontantEngage),
                    TotalMontantDepense = g.Sum(d => d.MontantDepense)
                })
                .ToList();

            return new PerspectiveBudgetArticleDto
            {
                ArticleId = articleId,
                ArticleDesignation = article?.Designation ?? string.Empty,
                EvolutionAnnuelle = evolution
            };
        }

        /// <summary>
        /// Follows the same load-then-group pattern, keyed on MinistereId. The shared
        /// EvolutionBudgetAnneeDto is filled without NombreMinistere.
        /// </summary>
        public async Task<PerspectiveBudgetAnneeDto?> GetPerspectiveBudgetAnneeAsync(string ministereId)
        {
            var depenses = await _context.Depenses
                .AsNoTracking()
                .Include(d => d.Ministere)
                .Where(d => d.MinistereId == ministereId)
                .ToListAsync();

            if (!depenses.Any())
                return null;

            // All rows belong to the requested ministry, so the first row's Ministere supplies the
            // designation.
            var ministere = depenses.First().Ministere;

            var evolution = depenses
                .GroupBy(d => d.AnneeFiscale)
                .OrderBy(g => g.Key)
                .Select(g => new EvolutionBudgetAnneeDto
                {
                    AnneeFiscale = g.Key,
                    TotalMontantAlloue = g.Sum(d => d.MontantAlloue),
                    TotalMontantEngage = g.Sum(d => d.MontantEngage),
                    TotalMontantDepense = g.Sum(d => d.MontantDepense)
                })
                .ToList();

            return new PerspectiveBudgetAnneeDto
            {
                MinistereId = ministereId,
                MinistereDesignation = ministere?.Designation ?? string.Empty,
                EvolutionAnnuelle = evolution
            };
        }

        public async Task<PerspectiveBudgetPeriodeAllocationDto?> GetPerspectiveBudgetPeriodeAsync(string ministereId, int periode)
        {
            // The cast only labels each result entry as Mois. The database filter below compares
            // PeriodeAllocation with the raw int.
            var periodeEnum = (PeriodeFiscale)periode;

            // Both conditions must hold, so a ministry whose expenses all fall in other periods
            // also returns null.
            var depenses = await _context.Depenses
                .AsNoTracking()
                .Include(d => d.Ministere)
                .Where(d => d.MinistereId == ministereId && d.PeriodeAllocation == periode)
                .ToListAsync();

            if (!depenses.Any())
                return null;

            var ministere = depenses.First().Ministere;

            // Each entry is one fiscal year for the single requested period. Mois is therefore
            // identical in every entry, and the list has one item per year with matching rows.
            var evolution = depenses
                .GroupBy(d => d.AnneeFiscale)
                .OrderBy(g => g.Key)
                .Select(g => new DepenseParPeriodeAllocartionDto
                {
                    Mois = periodeEnum,
                    AnneeFiscale = g.Key,
                    MontantAlloue = g.Sum(d => d.MontantAlloue),
                    MontantEngage = g.Sum(d => d.MontantEngage),
                    MontantDepense = g.Sum(d => d.MontantDepense)
                })
                .ToList();

            return new PerspectiveBudgetPeriodeAllocationDto
            {
                MinistereId = ministereId,
                MinistereDesignation = ministere?.Designation ?? string.Empty,
                EvolutionMensuelle = evolution
            };
        }

        /// <summary>
        /// Expenses are reached only through their Direction's SectionId. A section whose
        /// directions have no expenses returns null.
        /// </summary>
        public async Task<PerspectiveBudgetSectionDto?> GetPerspectiveBudgetSectionAsync(string sectionId)
        {
            // Pour obtenir la section, on doit naviguer: Depense -> Direction -> Section
            var depenses = await _context.Depenses
                .AsNoTracking()
                .Include(d => d.Direction).ThenInclude(dir => dir.Section)
                .Where(d => d.Direction.SectionId == sectionId)
                .ToListAsync();

            if (!depenses.Any())
                return null;

            // The section designation comes from the first row's Direction, since all rows share
            // that section.
            var section = depenses.First().Direction?.Section;

            var evolution = depenses
                .GroupBy(d => d.AnneeFiscale)
                .OrderBy(g => g.Key)
                .Select(g => new EvolutionBudgetSectionAnneeDto
                {
                    AnneeFiscale = g.Key,
                    TotalMontantAlloue = g.Sum(d => d.MontantAlloue),
                    TotalMontantEngage = g.Sum(d => d.MontantEngage),
                    TotalMontantDepense = g.Sum(d => d.MontantDepense)
                })
                .ToList();

            return new PerspectiveBudgetSectionDto
            {
                SectionId = sectionId,
                SectionDesignation = section?.Designation ?? string.Empty,
                EvolutionAnnuelle = evolution
            };
        }
    }
}
