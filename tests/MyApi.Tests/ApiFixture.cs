using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using MyApi.Data;
using MyApi.Models;
using SmtpStub;
using Xunit;

namespace MyApi.Tests
{
    /// <summary>
    /// Starts the real program on a fresh MariaDB database, with the SMTP stand-in on a free port,
    /// and puts in the budget rows that the spending, outlook and project tests read.
    /// </summary>
    public class ApiFixture : WebApplicationFactory<Program>, IAsyncLifetime
    {
        public const string AdminPassword = "Admin#2026!";
        public string MailFolder { get; } = Path.Combine(Path.GetTempPath(), "myapi-mails-" + Guid.NewGuid().ToString("N"));
        private readonly string _database = "myapi_tests_" + Guid.NewGuid().ToString("N")[..12];
        private readonly int _smtpPort = FreePort();
        private readonly CancellationTokenSource _smtpStop = new();

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseSetting("ConnectionStrings:DefaultConnection",
                $"Server=127.0.0.1;Port=3306;Database={_database};User=myapi;Password=myapi-dev-password");
            builder.UseSetting("SmtpSettings:Port", _smtpPort.ToString());
        }

        public async Task InitializeAsync()
        {
            _ = SmtpStubServer.StartAsync(_smtpPort, MailFolder, _smtpStop.Token);
            using var scope = Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            db.AddRange(
                new Depense { AnneeFiscale = "2023-2024", PeriodeAllocation = 1, MinistereId = "M01", AlineaId = 111, DirectionId = 1, MontantAlloue = 100, MontantEngage = 80, MontantDepense = 60 },
                new Depense { AnneeFiscale = "2023-2024", PeriodeAllocation = 2, MinistereId = "M01", AlineaId = 211, DirectionId = 1, MontantAlloue = 50, MontantEngage = 40, MontantDepense = 30 },
                new Depense { AnneeFiscale = "2023-2024", PeriodeAllocation = 1, MinistereId = "M02", AlineaId = 111, DirectionId = 2, MontantAlloue = 200, MontantEngage = 150, MontantDepense = 100 },
                new Depense { AnneeFiscale = "2024-2025", PeriodeAllocation = 1, MinistereId = "M01", AlineaId = 111, DirectionId = 1, MontantAlloue = 120, MontantEngage = 90, MontantDepense = 70 },
                new Depense { AnneeFiscale = "2024-2025", PeriodeAllocation = 1, MinistereId = "M01", AlineaId = 111, DirectionId = 1, MontantAlloue = 10, MontantEngage = 5, MontantDepense = 1 },
                new Depense { AnneeFiscale = "2024-2025", PeriodeAllocation = 3, MinistereId = "M02", AlineaId = 211, DirectionId = 2, MontantAlloue = 300, MontantEngage = 200, MontantDepense = 100 },
                new Ministere { Id = "M01", Designation = "Ministère A" },
                new Ministere { Id = "M02", Designation = "Ministère B" },
                new Article { Id = "1", Designation = "Personnel" },
                new Article { Id = "2", Designation = "Biens et services" },
                new Paragraphe { Id = "11", ArticleId = "1", Designation = "Salaires" },
                new Paragraphe { Id = "21", ArticleId = "2", Designation = "Fournitures" },
                new Alinea { Id = 111, ParagrapheId = "11", Designation = "Salaires de base" },
                new Alinea { Id = 211, ParagrapheId = "21", Designation = "Papeterie" },
                new Section { Id = "0101001", Designation = "Section A" },
                new Section { Id = "0201001", Designation = "Section B" },
                new Direction { Id = 1, SectionId = "0101001", Designation = "Direction A" },
                new Direction { Id = 2, SectionId = "0201001", Designation = "Direction B" },
                new Departement { Id = "01", Sigle = "OU", Designation = "Ouest" },
                new Departement { Id = "02", Sigle = "NO", Designation = "Nord" },
                new Commune { Id = 1, DepartementId = "01", Designation = "Léogâne", Latitude = 18.5, Longitude = -72.6 },
                new Commune { Id = 2, DepartementId = "02", Designation = "Limbé", Latitude = 19.7, Longitude = -72.4 },
                new Programme { Id = 1, Designation = "Routes" },
                new Projet { Id = 1, ProgrammeId = 1, Designation = "Route de Léogâne" },
                new Projet { Id = 2, ProgrammeId = 1, Designation = "Route du Limbé" },
                new ProjetExercice { ProjetId = 1, CommuneId = 1, AnneeFiscale = "2023-2024" },
                new ProjetExercice { ProjetId = 1, CommuneId = 1, AnneeFiscale = "2024-2025" },
                new ProjetExercice { ProjetId = 2, CommuneId = 2, AnneeFiscale = "2024-2025" },
                new Bailleur { Id = 1, Designation = "Trésor public", TypeBailleur = "Interne", TypeFinancement = "Don" },
                new DepenseInvestissement { ProjetId = 1, AnneeFiscale = "2023-2024", BailleurId = 1, MontantAlloue = 500, MontantAutorise = 400 },
                new DepenseInvestissement { ProjetId = 1, AnneeFiscale = "2024-2025", BailleurId = 1, MontantAlloue = 700, MontantAutorise = 600 },
                new DeclarationDefinitiveImpot { NIF = "N1", AnneeFiscale = "2024-2025", RevenuImposable = 1000, ImpotDu = 100, ImpotPaye = 80 },
                new DeclarationDefinitiveImpot { NIF = "N1", AnneeFiscale = "2024-2025", RevenuImposable = 2000, ImpotDu = 200, ImpotPaye = 200 },
                new DeclarationDefinitiveImpot { NIF = "N2", AnneeFiscale = "2024-2025", RevenuImposable = 3000, ImpotDu = 300, ImpotPaye = 0 });
            await db.SaveChangesAsync();
        }

        /// <summary>
        /// Puts a user straight into the store, with AdminPassword as its password.
        /// </summary>
        public async Task<ApplicationUser> NewUserAsync(string role, string? ministereId = null, string? nif = null)
        {
            var userName = role.ToLowerInvariant() + Guid.NewGuid().ToString("N")[..8];
            using var scope = Services.CreateScope();
            var userManager = scope.ServiceProvider.GetRequiredService<UserManager<ApplicationUser>>();
            var user = new ApplicationUser { UserName = userName, Email = userName + "@test.local", MinistereId = ministereId, NIF = nif };
            Assert.True((await userManager.CreateAsync(user, AdminPassword)).Succeeded);
            Assert.True((await userManager.AddToRoleAsync(user, role)).Succeeded);
            return user;
        }

        public async Task<HttpClient> ClientForNewUserAsync(string role, string? ministereId = null, string? nif = null)
            => await SignedInClientAsync((await NewUserAsync(role, ministereId, nif)).UserName!, AdminPassword);

        public async Task<HttpClient> SignedInClientAsync(string userName, string password)
        {
            var client = CreateClient();
            var response = await client.PostAsJsonAsync("/api/auth/login", new { userName, password });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var token = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("token").GetString();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }

        public new async Task DisposeAsync()
        {
            using (var scope = Services.CreateScope())
                await scope.ServiceProvider.GetRequiredService<AppDbContext>().Database.EnsureDeletedAsync();
            _smtpStop.Cancel();
            Directory.Delete(MailFolder, true);
            await base.DisposeAsync();
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    [CollectionDefinition("api")]
    public class ApiCollection : ICollectionFixture<ApiFixture>
    {
    }
}
