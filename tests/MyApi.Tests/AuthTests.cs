using System.Net;
using System.Net.Http.Json;
using Xunit;

namespace MyApi.Tests
{
    /// <summary>
    /// Classes in the same xUnit collection run one after another, never in parallel with each
    /// other.
    /// </summary>
    [Collection("api")]
    public class AuthTests
    {
        private readonly ApiFixture _api;

        public AuthTests(ApiFixture api) => _api = api;

        [Fact]
        public async Task SeededAdminSignsInAndTheTokenOpensAnAuthorizedRoute()
        {
            var client = await _api.SignedInClientAsync("admin", ApiFixture.AdminPassword);
            var me = await client.GetFromJsonAsync<MyApi.Dtos.UserInfoDto>("/api/user/me");
            // The whole role list is compared, so a seeded admin with any extra role fails this
            // test.
            Assert.Equal(["Admin"], me!.Roles);
        }

        [Fact]
        public async Task WrongPasswordOrUnknownUserGets401()
        {
            var client = _api.CreateClient();
            var wrong = await client.PostAsJsonAsync("/api/auth/login", new { userName = "admin", password = "Mauvais#1" });
            // A wrong password and an unknown user both give 401, so the response never tells
            // which one failed.
            var unknown = await client.PostAsJsonAsync("/api/auth/login", new { userName = "personne", password = "Mauvais#1" });
            Assert.Equal(HttpStatusCode.Unauthorized, wrong.StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, unknown.StatusCode);
        }
    }
}
