/*
 * Lists the projects placed in communes of one département for one fiscal year, each with its
 * programme, its commune coordinates and at most one financing record. It runs two queries. The
 * first fetches ProjetExercice rows filtered by département and year. The second fetches every
 * investment expense of the projects found, which is then indexed in memory by project and year.
 * Each ProjetExercice row becomes one output entry, so a project present in several communes of
 * the département appears once per commune.
 */
using Microsoft.EntityFrameworkCore;
using MyApi.Data;
using MyApi.Dtos;
using MyApi.Helper;
using MyApi.IDataRepository;

namespace MyApi.DataRepository
{
    /// <summary>
    /// Repository pour les requêtes liées aux projets
    /// </summary>
    public class ProjetRepository : IProjetRepository
    {
        private readonly AppDbContext _context;
        private readonly ILogger<ProjetRepository> _logger;

        public ProjetRepository(AppDbContext context, ILogger<ProjetRepository> logger)
        {
            _context = context;
            _logger = logger;
        }

        /// <summary>
        /// Returns null when no project exercise matches, so an unknown département and a year
        /// without projects give the same result.
        /// </summary>
        public async Task<ProjetsParDepartementDto?> GetProjetsParDepartementAsync(string departementId, string anneeFiscale)
        {
            // Récupérer les projets qui ont au moins une commune dans ce département
            // pour l'année fiscale spécifiée via ProjetExercice
            var projetExercices = await _context.ProjetExercices
                .AsNoTracking()
                .Include(pe => pe.Projet)
                    .ThenInclude(p => p.Programme)
                .Include(pe => pe.Commune)
                    .ThenInclude(c => c.Departement)
                .Where(pe => pe.Commune.DepartementId == departementId && pe.AnneeFiscale == anneeFiscale)
                .ToListAsync();

            if (!projetExercices.Any())
                return null;

            // Duplicates are removed so the Contains filter below, which EF Core translates to an
            // IN clause, lists each project once.
            var projetIds = projetExercices.Select(pe => pe.ProjetId).Distinct().ToList();

            // Pré-charger tous les financements d'investissement pour ces projets
            var allFinancements = await _context.DepenseInvestissements
                .AsNoTracking()
                .Include(di => di.Bailleur)
                .Where(di => projetIds.Contains(di.ProjetId))
                .ToListAsync();

            // The anonymous-type key compares by value, so the per-row lookup finds a group by
            // equal ProjetId and AnneeFiscale. Financing from every year of these projects is
            // loaded, but only the matching year is used.
            var depensesLookup = allFinancements
                .GroupBy(di => new { di.ProjetId, di.AnneeFiscale })
                .ToDictionary(g => g.Key, g => g.ToList());

            // Info du département
            var departement = projetExercices.First().Commune?.Departement;

            // Construire la liste des projets
            var projets = projetExercices.Select(pe =>
            {
                // When the project has no financing that year, TryGetValue leaves the list null.
                // The null-conditional call below then gives a null Financement.
                depensesLookup.TryGetValue(new { pe.ProjetId, pe.AnneeFiscale }, out var financementsDepart);
                // Only the first financing of the project-year is reported, and amounts are not
                // summed. Two records of 100 and 50 yield just one of them, in the order the query
                // returned them.
                var financement = financementsDepart?.FirstOrDefault();

                return new ProjetDepartementDto
                {
                    ProjetId = pe.ProjetId,
                    ProjetDesignation = pe.Projet.Designation,
                    AnneeFiscale = pe.AnneeFiscale,
                    Programme = new ProgrammeDto
                    {
                        Id = pe.Projet.Programme.Id,
                        Designation = pe.Projet.Programme.Designation ?? string.Empty
                    },
                    Commune = new CommuneDto
                    {
                        Id = pe.Commune.Id,
                        Designation = pe.Commune.Designation ?? string.Empty,
                        Latitude = pe.Commune.Latitude,
                        Longitude = pe.Commune.Longitude
                    },
                    Financement = financement != null ? new FinancementDto
                    {
                        MontantAlloue = financement.MontantAlloue,
                        MontantAutorise = financement.MontantAutorise,
                        Bailleur = new BailleurDto
                        {
                            Id = financement.Bailleur.Id,
                            Designation = financement.Bailleur.Designation ?? string.Empty,
                            Type = financement.Bailleur.TypeBailleur,
                            TypeFinancement = financement.Bailleur.TypeFinancement
                        }
                    } : null
                };
            }).ToList();

            // NombreProjets counts output entries, meaning project-commune rows, not distinct
            // projects.
            return new ProjetsParDepartementDto
            {
                DepartementId = departementId,
                DepartementSigle = departement?.Sigle ?? string.Empty,
                DepartementDesignation = departement?.Designation ?? string.Empty,
                NombreProjets = projets.Count,
                Projets = projets
            };
        }
    }
}
