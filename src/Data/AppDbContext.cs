using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using MyApi.Models;

namespace MyApi.Data
{
    /// <summary>
    /// Les comptes (Identity) et les tables budgétaires, que le bureau du budget alimente et que
    /// l'API ne fait que lire.
    /// </summary>
    public class AppDbContext : IdentityDbContext<ApplicationUser>
    {
        public AppDbContext(DbContextOptions<AppDbContext> options) : base(options)
        {
        }

        public DbSet<Ministere> Ministeres => Set<Ministere>();
        public DbSet<Article> Articles => Set<Article>();
        public DbSet<Paragraphe> Paragraphes => Set<Paragraphe>();
        public DbSet<Alinea> Alineas => Set<Alinea>();
        public DbSet<Section> Sections => Set<Section>();
        public DbSet<Direction> Directions => Set<Direction>();
        public DbSet<Depense> Depenses => Set<Depense>();
        public DbSet<Departement> Departements => Set<Departement>();
        public DbSet<Commune> Communes => Set<Commune>();
        public DbSet<Programme> Programmes => Set<Programme>();
        public DbSet<Projet> Projets => Set<Projet>();
        public DbSet<ProjetExercice> ProjetExercices => Set<ProjetExercice>();
        public DbSet<Bailleur> Bailleurs => Set<Bailleur>();
        public DbSet<DepenseInvestissement> DepenseInvestissements => Set<DepenseInvestissement>();
        public DbSet<DeclarationDefinitiveImpot> DeclarationDefinitiveImpots => Set<DeclarationDefinitiveImpot>();

        /// <summary>
        /// Les montants sont de l'argent : (18,2) au lieu du decimal(65,30) de Pomelo.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
        {
            configurationBuilder.Properties<decimal>().HavePrecision(18, 2);
        }
    }
}
