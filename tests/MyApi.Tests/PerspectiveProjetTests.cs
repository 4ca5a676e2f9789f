/*
 * Integration tests for the read-only outlook and project routes, sent through the shared
 * fixture's in-memory client with no sign-in. Expected values are tuples compared as ordered
 * sequences, so each route must return its years in the listed order. Three kinds of case are
 * covered: well-formed ids that return data, malformed ids that return 400 with the service
 * message, and well-formed ids that match nothing and return 404.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using MyApi.Dtos;
using Xunit;

namespace MyApi.Tests
{
    /// <summary>
    /// The outlook and project routes on the rows that ApiFixture puts in.
    /// </summary>
    [Collection("api")]
    public class PerspectiveProjetTests
    {
        private readonly ApiFixture _api;

        public PerspectiveProjetTests(ApiFixture api) => _api = api;

        [Fact]
        public async Task AnneeCountsEachMinistryOncePerYear()
        {
            var budget = await _api.CreateClient().GetFromJsonAsync<PerspectiveBudgetTotalParAnneeDto>("/api/perspective/annee");
            Assert.Equal(2, budget!.NombreAnneeFiscale);
            // Assert.Equal on sequences checks order as well as content, so 2023-2024 must come
            // before 2024-2025. Each year reports two ministries.
            Assert.Equal([("2023-2024", 2, 350m, 190m), ("2024-2025", 2, 430m, 171m)],
                budget.EvolutionAnnuelle.Select(e => (e.AnneeFiscale, e.NombreMinistere, e.TotalMontantAlloue, e.TotalMontantDepense)));
        }

        [Fact]
        public async Task ArticleEvolvesOverTheYears()
        {
            var article = await _api.CreateClient().GetFromJsonAsync<PerspectiveBudgetArticleDto>("/api/perspective/article/1");
            Assert.Equal("Personnel", article!.ArticleDesignation);
            // The allocation for this article falls from 300 to 130 between the two years, and the
            // committed amount falls from 230 to 95.
            Assert.Equal([("2023-2024", 300m, 230m), ("2024-2025", 130m, 95m)],
                article.EvolutionAnnuelle.Select(e => (e.AnneeFiscale, e.TotalMontantAlloue, e.TotalMontantEngage)));
        }

        [Fact]
        public async Task MinistereEvolvesOverTheYears()
        {
            var ministere = await _api.CreateClient().GetFromJsonAsync<PerspectiveBudgetAnneeDto>("/api/perspective/ministere/M01");
            Assert.Equal("Ministère A", ministere!.MinistereDesignation);
            // These per-year totals are the baseline for the period test below. In 2023-2024, 100
            // of the 150 falls in period 1.
            Assert.Equal([("2023-2024", 150m), ("2024-2025", 130m)],
                ministere.EvolutionAnnuelle.Select(e => (e.AnneeFiscale, e.TotalMontantAlloue)));
        }

        [Fact]
        public async Task MinisterePeriodeKeepsOnlyThatPeriod()
        {
            var periode = await _api.CreateClient().GetFromJsonAsync<PerspectiveBudgetPeriodeAllocationDto>("/api/perspective/ministere/M01/periode/1");
            // Although the list is named EvolutionMensuelle, each entry is keyed by fiscal year.
            // For 2023-2024 only period 1's 100 of the year's 150 remains, while in 2024-2025 all
            // 130 is in period 1.
            Assert.Equal([("2023-2024", 100m), ("2024-2025", 130m)],
                periode!.EvolutionMensuelle.Select(e => (e.AnneeFiscale, e.MontantAlloue)));
        }

        [Fact]
        public async Task SectionIsReachedThroughTheDirection()
        {
            var section = await _api.CreateClient().GetFromJsonAsync<PerspectiveBudgetSectionDto>("/api/perspective/section/0101001");
            Assert.Equal("Section A", section!.SectionDesignation);
            // These totals equal M01's yearly totals above (150 and 130).
            Assert.Equal([("2023-2024", 150m), ("2024-2025", 130m)],
                section.EvolutionAnnuelle.Select(e => (e.AnneeFiscale, e.TotalMontantAlloue)));
        }

        [Fact]
        public async Task DepartementGivesEachProjectWithTheFinancingOfItsOwnYear()
        {
            // The anneeFiscale query picks which year's financing is attached to each project.
            var projets = await _api.CreateClient().GetFromJsonAsync<ProjetsParDepartementDto>("/api/projet/departement/01?anneeFiscale=2024-2025");
            Assert.Equal(("OU", 1), (projets!.DepartementSigle, projets.NombreProjets));
            var projet = Assert.Single(projets.Projets);
            Assert.Equal(("Route de Léogâne", "Routes", "Léogâne"), (projet.ProjetDesignation, projet.Programme.Designation, projet.Commune.Designation));
            // Financement is nullable, so the ! asserts that the 2024-2025 financing row was
            // found.
            Assert.Equal((700m, 600m, "Trésor public"), (projet.Financement!.MontantAlloue, projet.Financement.MontantAutorise, projet.Financement.Bailleur.Designation));
        }

        /// <summary>
        /// Each URL fails one format rule: "12" is two characters, 14 lies outside 1 to 13,
        /// "010100" has six characters and "001" has three.
        /// </summary>
        [Theory]
        [InlineData("/api/perspective/article/12", "L'article doit avoir un seul caractère.")]
        [InlineData("/api/perspective/ministere/M01/periode/14", "La période 14 est invalide. Valeurs acceptées : 1 (Octobre) à 13 (Correction).")]
        [InlineData("/api/perspective/section/010100", "Le code section doit avoir 7 caractères.")]
        [InlineData("/api/projet/departement/001?anneeFiscale=2024-2025", "Le code département doit avoir 2 caractères.")]
        public async Task InvalidCodesGet400WithTheServiceMessage(string url, string message)
        {
            var response = await _api.CreateClient().GetAsync(url);
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            var body = await response.Content.ReadFromJsonAsync<JsonElement>();
            // The error body carries an "errors" array, and only its first entry is compared.
            Assert.Equal(message, body.GetProperty("errors")[0].GetString());
        }

        /// <summary>
        /// Every id here passes the length rules of the 400 cases, such as a one-character article,
        /// a seven-character section and a two-character department, so only the absence of
        /// matching rows can produce the 404.
        /// </summary>
        [Theory]
        [InlineData("/api/perspective/article/9")]
        [InlineData("/api/perspective/ministere/M99")]
        [InlineData("/api/perspective/ministere/M02/periode/2")]
        [InlineData("/api/perspective/section/9999999")]
        [InlineData("/api/projet/departement/03?anneeFiscale=2024-2025")]
        public async Task AnIdWithNoRowsIsNotFound(string url)
        {
            var response = await _api.CreateClient().GetAsync(url);
            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        }
    }
}
