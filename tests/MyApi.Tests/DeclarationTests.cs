using System.Net;
using System.Net.Http.Json;
using MyApi.Dtos;
using Xunit;

namespace MyApi.Tests
{
    /// <summary>
    /// A taxpayer's own final declarations, on the rows that ApiFixture puts in.
    /// </summary>
    [Collection("api")]
    public class DeclarationTests
    {
        private readonly ApiFixture _api;

        public DeclarationTests(ApiFixture api) => _api = api;

        [Fact]
        public async Task UserGetsTheDeclarationsOfItsOwnNifOnly()
        {
            // The user carries nif N1, and only N1's rows may come back.
            var client = await _api.ClientForNewUserAsync("Fonctionnaire", nif: "N1");
            var declarations = await client.GetFromJsonAsync<List<DeclarationDefinitiveImpotDto>>(
                "/api/declarationdefinitiveimpot?nif=N1&anneeFiscale=2024-2025");
            // Order is checked. ImpotPaye can stay below ImpotDu, as in 80 paid on 100 due.
            Assert.Equal([(1000m, 100m, 80m), (2000m, 200m, 200m)],
                declarations!.Select(d => (d.RevenuImposable, d.ImpotDu, d.ImpotPaye)));

            // Another nif is refused with 403. The caller's own nif in a year with no rows gives
            // 404, not an empty list.
            var other = await client.GetAsync("/api/declarationdefinitiveimpot?nif=N2&anneeFiscale=2024-2025");
            var none = await client.GetAsync("/api/declarationdefinitiveimpot?nif=N1&anneeFiscale=1999-2000");
            Assert.Equal(HttpStatusCode.Forbidden, other.StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, none.StatusCode);
        }

        [Fact]
        public async Task UserWithoutNifIsForbidden()
        {
            // With no nif on the account, every nif is refused, even one that has rows.
            var client = await _api.ClientForNewUserAsync("Fonctionnaire");
            var response = await client.GetAsync("/api/declarationdefinitiveimpot?nif=N1&anneeFiscale=2024-2025");
            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
        }
    }
}
