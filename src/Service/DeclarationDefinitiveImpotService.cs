/*
 * Returns the caller's own definitive tax declarations for one fiscal year, wrapped in a
 * ServiceResult instead of throwing. GetDeclarationAsync first validates the inputs. It then
 * compares the requested NIF with the caller's NIF claim and queries the repository only when they
 * match. An empty result is turned into NotFound.
 */
using MyApi.Dtos;
using MyApi.IDataRepository;
using MyApi.IService;
using MyApi.Shared;
using System.Security.Claims;

namespace MyApi.Service
{
    public class DeclarationDefinitiveImpotService : IDeclarationDefinitiveImpotService
    {
        private readonly IDeclarationDefinitiveImpotRepository _repository;
        private readonly ILogger<DeclarationDefinitiveImpotService> _logger;

        public DeclarationDefinitiveImpotService(
            IDeclarationDefinitiveImpotRepository repository,
            ILogger<DeclarationDefinitiveImpotService> logger)
        {
            _repository = repository;
            _logger = logger;
        }

        public async Task<ServiceResult<IEnumerable<DeclarationDefinitiveImpotDto>>> GetDeclarationAsync(
            ClaimsPrincipal currentUser,
            string nif,
            string anneeFiscale)
        {
            // This check runs before the claim check, so blank input gives Validation even for a
            // caller with no NIF claim. Whitespace-only values such as " " count as missing.
            if (string.IsNullOrWhiteSpace(nif) || string.IsNullOrWhiteSpace(anneeFiscale))
            {
                return ServiceResult<IEnumerable<DeclarationDefinitiveImpotDto>>.Failure(
                    ServiceErrorType.Validation, "Le NIF et l'année fiscale sont requis.");
            }

            var ownNif = currentUser.FindFirstValue("NIF");
            // A token without a NIF claim cannot own any declaration, so it is refused before any
            // comparison. No message is attached, so Errors is empty.
            if (string.IsNullOrEmpty(ownNif))
            {
                _logger.LogWarning("Accès refusé : aucun NIF présent dans le jeton de l'appelant.");
                return ServiceResult<IEnumerable<DeclarationDefinitiveImpotDto>>.Failure(ServiceErrorType.Forbidden);
            }

            // The match is ordinal and case-insensitive, so a claim of "ab12" allows a request for
            // "AB12". Any other NIF is refused as Forbidden and logged with both values.
            if (!string.Equals(ownNif, nif, StringComparison.OrdinalIgnoreCase))
            {
                _logger.LogWarning(
                    "Accès refusé : l'utilisateur (NIF {Own}) a tenté de consulter le NIF {Target}.",
                    ownNif,
                    nif);
                return ServiceResult<IEnumerable<DeclarationDefinitiveImpotDto>>.Failure(ServiceErrorType.Forbidden);
            }

            var data = await _repository.GetDeclarationDefinitiveImpotAsync(nif, anneeFiscale);
            // Null and an empty sequence are both reported as NotFound, so a Success here always
            // holds at least one row.
            if (data == null || !data.Any())
            {
                return ServiceResult<IEnumerable<DeclarationDefinitiveImpotDto>>.Failure(
                    ServiceErrorType.NotFound,
                    $"Aucune déclaration définitive d'impôt trouvée pour le NIF {nif} et l'année fiscale {anneeFiscale}.");
            }

            return ServiceResult<IEnumerable<DeclarationDefinitiveImpotDto>>.Success(data);
        }
    }
}
