using System.Net;
using System.Net.Http.Json;
using MyApi.Dtos;
using MyApi.Enums;
using Xunit;

namespace MyApi.Tests
{
    /// <summary>
    /// The six spending routes on the rows that ApiFixture puts in.
    /// </summary>
    [Collection("api")]
    public class DepenseTests
    {
        private readonly ApiFixture _api;

        public DepenseTests(ApiFixture api) => _api = api;

        [Fact]
        public async Task GlobalSumsTheYearAndAYearWithNoSpendingIsNotFound()
        {
            var client = _api.CreateClient();
            var global = await client.GetFromJsonAsync<DepenseGlobalAnneeFiscaleDto>("/api/depense/global?anneeFiscale=2024-2025");
            // The 2024-2025 totals are the sums of the article rows in ArticleSumsAllMinistries:
            // 130 + 300 = 430 allocated, 95 + 200 = 295 committed, 71 + 100 = 171 spent.
            Assert.Equal((2, 430m, 295m, 171m),
                (global!.NombreMinistere, global.TotalMontantAlloue, global.TotalMontantEngage, global.TotalMontantDepense));
            // A year with no spending gives 404 rather than zero totals.
            var none = await client.GetAsync("/api/depense/global?anneeFiscale=1999-2000");
            Assert.Equal(HttpStatusCode.NotFound, none.StatusCode);
        }

        [Fact]
        public async Task MinistereGivesItsArticlesInOrder()
        {
            var articles = await _api.CreateClient().GetFromJsonAsync<List<DepenseMinistereParArticleDto>>(
                "/api/depense/ministere?anneeFiscale=2023-2024&ministereId=M01");
            // Articles come back ordered by ArticleId. M01's 2023-2024 allocation is 100 + 50 =
            // 150.
            Assert.Equal([("1", "Personnel", 100m, 60m), ("2", "Biens et services", 50m, 30m)],
                articles!.Select(a => (a.ArticleId, a.ArticleDesignation, a.MontantAlloue, a.MontantDepense)));
        }

        [Fact]
        public async Task ArticleSumsAllMinistries()
        {
            var articles = await _api.CreateClient().GetFromJsonAsync<List<DepenseParArticleDto>>("/api/depense/article?anneeFiscale=2024-2025");
            // Each article's amounts are summed over every ministry that has it.
            Assert.Equal([("1", 130m, 95m, 71m), ("2", 300m, 200m, 100m)],
                articles!.Select(a => (a.ArticleId, a.MontantAlloue, a.MontantEngage, a.MontantDepense)));
        }

        [Fact]
        public async Task PeriodeGivesOneEntryPerAllocationPeriod()
        {
            var periodes = await _api.CreateClient().GetFromJsonAsync<List<DepenseParPeriodeAllocartionDto>>("/api/depense/periode?anneeFiscale=2024-2025");
            // Periods come in order, and 130 + 300 = 430 matches the year's global allocation.
            Assert.Equal([(PeriodeFiscale.Octobre, 130m), (PeriodeFiscale.Decembre, 300m)],
                periodes!.Select(p => (p.Mois, p.MontantAlloue)));
        }

        [Fact]
        public async Task AlineaIsForTheCallersOwnMinistryOnly()
        {
            // Alineas need a signed-in caller whose ministry matches ministereId. Anonymous
            // callers get 401 and other ministries get 403.
            var client = await _api.ClientForNewUserAsync("Fonctionnaire", ministereId: "M01");
            var alineas = await client.GetFromJsonAsync<List<DepenseMinistereParAlineaDto>>(
                "/api/depense/ministere/alinea?anneeFiscale=2024-2025&ministereId=M01");
            Assert.Equal([(111, "Salaires de base", 130m, 95m, 71m)],
                alineas!.Select(a => (a.AlineaId, a.AlineaDesignation, a.MontantAlloue, a.MontantEngage, a.MontantDepense)));

            var other = await client.GetAsync("/api/depense/ministere/alinea?anneeFiscale=2024-2025&ministereId=M02");
            var anonymous = await _api.CreateClient().GetAsync("/api/depense/ministere/alinea?anneeFiscale=2024-2025&ministereId=M01");
            Assert.Equal(HttpStatusCode.Forbidden, other.StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, anonymous.StatusCode);
        }

        [Fact]
        public async Task SectionIsReachedThroughTheDirectionForTheCallersOwnMinistryOnly()
        {
            // Sections are filtered to the ministry through their direction, under the same
            // ministry rule as alineas.
            var client = await _api.ClientForNewUserAsync("Fonctionnaire", ministereId: "M02");
            var sections = await client.GetFromJsonAsync<List<DepenseMinistereParSectionDto>>(
                "/api/depense/ministere/section?anneeFiscale=2023-2024&ministereId=M02");
            Assert.Equal([("0201001", "Section B", 200m)], sections!.Select(s => (s.SectionId, s.SectionDesignation, s.MontantAlloue)));

            var other = await client.GetAsync("/api/depense/ministere/section?anneeFiscale=2023-2024&ministereId=M01");
            Assert.Equal(HttpStatusCode.Forbidden, other.StatusCode);
        }
    }
}
