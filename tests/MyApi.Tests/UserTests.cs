/*
 * Integration tests for the account routes, run as the seeded admin and as users created through
 * fixture helpers. Credentials emails are written as .eml files to the fixture's mail folder,
 * where EmailedPassword reads back the temporary password so a new user can sign in. Each test
 * uses its own ministry id (M05 to M11), which keeps the users created by tests that share the
 * fixture from appearing in one another's ministry-filtered results.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using MimeKit;
using MyApi.Dtos;
using Xunit;

namespace MyApi.Tests
{
    /// <summary>
    /// The account routes under the role rules, with the credentials email caught by the SMTP
    /// stand-in.
    /// </summary>
    [Collection("api")]
    public class UserTests
    {
        private readonly ApiFixture _api;

        public UserTests(ApiFixture api) => _api = api;

        [Fact]
        public async Task AdminCreatesUsersWhoSignInWithTheEmailedPassword()
        {
            var admin = await _api.SignedInClientAsync("admin", ApiFixture.AdminPassword);
            foreach (var role in new[] { "RH", "Fonctionnaire" })
            {
                // The names become "nouveaurh" and "nouveaufonctionnaire", which gives each user a
                // distinct email. EmailedPassword depends on that, because it needs exactly one
                // mail per address.
                var userName = "nouveau" + role.ToLowerInvariant();
                var created = await admin.PostAsJsonAsync("/api/user", new RegisterModel
                {
                    Username = userName, Email = userName + "@test.local", Prenom = "Marie", Nom = "Joseph", MinisterId = "M05", Role = role
                });
                Assert.Equal(HttpStatusCode.OK, created.StatusCode);

                // Signing in works only if the password extracted from the email is the one the
                // account was created with.
                var client = await _api.SignedInClientAsync(userName, EmailedPassword(userName + "@test.local"));
                var me = await client.GetFromJsonAsync<UserInfoDto>("/api/user/me");
                // The comparison checks that the user holds exactly the requested role and no
                // other.
                Assert.Equal([role], me!.Roles);
                Assert.Equal("M05", me.MinistereId);
            }
        }

        [Fact]
        public async Task CreationFailsAndLeavesNoAccountWhenTheEmailIsNotSent()
        {
            var admin = await _api.SignedInClientAsync("admin", ApiFixture.AdminPassword);
            // This builds a second host whose SMTP port comes from FreePort. The test expects
            // sending the credentials mail through it to fail.
            var noMail = _api.WithWebHostBuilder(b => b.UseSetting("SmtpSettings:Port", ApiFixture.FreePort().ToString())).CreateClient();
            // The new host's client starts without a token, so the admin's bearer header is copied
            // onto it, letting the request reach the mail step instead of stopping at 401.
            noMail.DefaultRequestHeaders.Authorization = admin.DefaultRequestHeaders.Authorization;
            var model = new RegisterModel { Username = "sansmail", Email = "sansmail@test.local", Prenom = "A", Nom = "B", Role = "RH" };

            Assert.Equal(HttpStatusCode.InternalServerError, (await noMail.PostAsJsonAsync("/api/user", model)).StatusCode);
            // Reposting the same username and email succeeds, which shows that the failed attempt
            // left no account behind to conflict with.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/user", model)).StatusCode);
        }

        [Fact]
        public async Task RhListsOnlyRhAndFonctionnaireUsersOfItsMinistry()
        {
            var rh = await _api.ClientForNewUserAsync("RH", ministereId: "M06");
            await _api.NewUserAsync("Fonctionnaire", ministereId: "M06");
            await _api.NewUserAsync("Fonctionnaire", ministereId: "M07");
            // The M07 Fonctionnaire and the M06 Admin are the users the RH must not see.
            await _api.NewUserAsync("Admin", ministereId: "M06");

            var users = await rh.GetFromJsonAsync<List<UserListItemDto>>("/api/user");
            // Order() sorts the roles so the check does not depend on list order. The result must
            // be exactly the RH itself plus the M06 Fonctionnaire.
            Assert.Equal(["Fonctionnaire", "RH"], users!.SelectMany(u => u.Roles).Order());
            Assert.All(users!, u => Assert.Equal("M06", u.MinistereId));
        }

        [Fact]
        public async Task RhCannotCreateAnAdmin()
        {
            var rh = await _api.ClientForNewUserAsync("RH", ministereId: "M08");
            var response = await rh.PostAsJsonAsync("/api/user", new RegisterModel
            {
                Username = "refuse", Email = "refuse@test.local", Prenom = "A", Nom = "B", Role = "Admin"
            });
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            var body = await response.Content.ReadFromJsonAsync<JsonElement>();
            Assert.Equal("Un RH ne peut créer que des fonctionnaires.", body.GetProperty("errors")[0].GetString());
        }

        [Fact]
        public async Task RhCannotUpdateAFonctionnaireOfAnotherMinistry()
        {
            var rh = await _api.ClientForNewUserAsync("RH", ministereId: "M09");
            var target = (await _api.NewUserAsync("Fonctionnaire", ministereId: "M10")).Id;
            // Only Nom is sent, so the 403 comes from the ministry check and not from a role
            // change.
            var response = await rh.PutAsJsonAsync($"/api/user/{target}", new UpdateUserModel { Nom = "Autre" });
            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
        }

        [Fact]
        public async Task AdminChangingTheRoleLeavesExactlyTheNewRole()
        {
            var admin = await _api.SignedInClientAsync("admin", ApiFixture.AdminPassword);
            var target = (await _api.NewUserAsync("Fonctionnaire", ministereId: "M11")).Id;
            var response = await admin.PutAsJsonAsync($"/api/user/{target}", new UpdateUserModel { Nom = "Pierre", Role = "RH" });
            var updated = await response.Content.ReadFromJsonAsync<UserListItemDto>();
            Assert.Equal("Pierre", updated!.Nom);
            // The Fonctionnaire role must be removed and not kept alongside RH.
            Assert.Equal(["RH"], updated.Roles);
        }

        [Fact]
        public async Task OwnAccountWithoutTokenGets401()
        {
            // No Authorization header is set, so the route must reject the request with 401
            // instead of returning an empty profile.
            var response = await _api.CreateClient().GetAsync("/api/user/me");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        private string EmailedPassword(string to)
        {
            // Every .eml file in the folder is loaded. Single throws if no mail, or more than one,
            // was sent to that address.
            var message = Directory.GetFiles(_api.MailFolder, "*.eml").Select(path => MimeMessage.Load(path))
                .Single(m => m.To.Mailboxes.Any(a => a.Address == to));
            // The lazy (.+?) stops at the first closing </b>. If the pattern is not found,
            // Groups[1].Value is an empty string.
            return Regex.Match(message.HtmlBody!, "Mot de passe temporaire : <b>(.+?)</b>").Groups[1].Value;
        }
    }
}
