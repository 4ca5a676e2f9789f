using Microsoft.EntityFrameworkCore;
using MyApi.Data;
using MyApi.Dtos;
using MyApi.IDataRepository;

namespace MyApi.DataRepository
{
    /// <summary>
    /// Repository pour les déclarations définitives d'impôt.
    /// </summary>
    public class DeclarationDefinitiveImpotRepository : IDeclarationDefinitiveImpotRepository
    {
        private readonly AppDbContext _context;

        public DeclarationDefinitiveImpotRepository(AppDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Les déclarations de ce NIF pour cette année fiscale ; une liste vide quand il n'y en a
        /// aucune.
        /// </summary>
        public async Task<IEnumerable<DeclarationDefinitiveImpotDto>> GetDeclarationDefinitiveImpotAsync(string nif, string anneeFiscale)
        {
            return await _context.DeclarationDefinitiveImpots
                .AsNoTracking()
                .Where(d => d.NIF == nif && d.AnneeFiscale == anneeFiscale)
                .OrderBy(d => d.Id)
                .Select(d => new DeclarationDefinitiveImpotDto
                {
                    NIF = d.NIF,
                    AnneeFiscale = d.AnneeFiscale,
                    RevenuImposable = d.RevenuImposable,
                    ImpotDu = d.ImpotDu,
                    ImpotPaye = d.ImpotPaye
                })
                .ToListAsync();
        }
    }
}
