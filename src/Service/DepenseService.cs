/*
 * Serves spending figures by fiscal year, ministry, article, allocation period, alinea and
 * section, each returned as a ServiceResult instead of an exception. Every method follows the same
 * order: reject blank inputs with Validation, check ownership where required, query the repository
 * once, and turn a null or empty result into NotFound. Only the per-alinea and per-section
 * ministry views take the caller's ClaimsPrincipal. They call EnsureOwnMinistere so that a caller
 * reads only the ministry named in their MinistereId claim. The logger is used only for those
 * refusals.
 */
using MyApi.Dtos;
using MyApi.IDataRepository;
using MyApi.IService;
using MyApi.Shared;
using System.Security.Claims;

namespace MyApi.Service
{
    public class DepenseService : IDepenseService
    {
        private readonly IDepenseRepository _repository;
        private readonly ILogger<DepenseService> _logger;

        public DepenseService(IDepenseRepository repository, ILogger<DepenseService> logger)
        {
            _repository = repository;
            _logger = logger;
        }

        /// <summary>
        /// This returns a single object, so only null counts as NotFound; there is no sequence to
        /// test for emptiness.
        /// </summary>
        public async Task<ServiceResult<DepenseGlobalAnneeFiscaleDto>> GetGlobalAnneeFiscaleAsync(string anneeFiscale)
        {
            // IsNullOrWhiteSpace rejects null, "" and "  ". The year's format is not checked here
            // and goes to the repository as given.
            if (string.IsNullOrWhiteSpace(anneeFiscale))
            {
                return ServiceResult<DepenseGlobalAnneeFiscaleDto>.Failure(
                    ServiceErrorType.Validation, "L'année fiscale est un champ obligatoire.");
            }

            var data = await _repository.GetDepenseGlobalAnneeFiscaleAsync(anneeFiscale);
            if (data == null)
            {
                return ServiceResult<DepenseGlobalAnneeFiscaleDto>.Failure(
                    ServiceErrorType.NotFound, $"Aucune dépense trouvée pour l'année fiscale {anneeFiscale}.");
            }

            return ServiceResult<DepenseGlobalAnneeFiscaleDto>.Success(data);
        }

        /// <summary>
        /// This method takes no caller identity, so only the two inputs are checked before the
        /// repository query.
        /// </summary>
        public async Task<ServiceResult<IEnumerable<DepenseMinistereParArticleDto>>> GetParMinistereAsync(
            string anneeFiscale, string ministereId)
        {
            if (string.IsNullOrWhiteSpace(anneeFiscale) || string.IsNullOrWhiteSpace(ministereId))
            {
                return ServiceResult<IEnumerable<DepenseMinistereParArticleDto>>.Failure(
                    ServiceErrorType.Validation, "L'année fiscale et le ministère sont des champs obligatoires.");
            }

            var data = await _repository.GetDepensesParMinistereAsync(anneeFiscale, ministereId);
            // Null and empty are both NotFound, so a Success from these sequence queries always
            // holds at least one element.
            if (data == null || !data.Any())
            {
                return ServiceResult<IEnumerable<DepenseMinistereParArticleDto>>.Failure(
                    ServiceErrorType.NotFound,
                    $"Aucune dépense trouvée pour l'année fiscale {anneeFiscale} et le ministère {ministereId}.");
            }

            return ServiceResult<IEnumerable<DepenseMinistereParArticleDto>>.Success(data);
        }

        public async Task<ServiceResult<IEnumerable<DepenseParArticleDto>>> GetTotalParArticleAsync(string anneeFiscale)
        {
            if (string.IsNullOrWhiteSpace(anneeFiscale))
            {
                return ServiceResult<IEnumerable<DepenseParArticleDto>>.Failure(
                    ServiceErrorType.Validation, "L'année fiscale est un champ obligatoire.");
            }

            var data = await _repository.GetDepenseTotalParArticleAsync(anneeFiscale);
            if (data == null || !data.Any())
            {
                return ServiceResult<IEnumerable<DepenseParArticleDto>>.Failure(
                    ServiceErrorType.NotFound, $"Aucune dépense trouvée pour l'année fiscale {anneeFiscale}.");
            }

            return ServiceResult<IEnumerable<DepenseParArticleDto>>.Success(data);
        }

        public async Task<ServiceResult<IEnumerable<DepenseParPeriodeAllocartionDto>>> GetParPeriodeAllocationAsync(
            string anneeFiscale)
        {
            if (string.IsNullOrWhiteSpace(anneeFiscale))
            {
                return ServiceResult<IEnumerable<DepenseParPeriodeAllocartionDto>>.Failure(
                    ServiceErrorType.Validation, "L'année fiscale est un champ obligatoire.");
            }

            var data = await _repository.GetDepenseParPeriodeAllocationAsync(anneeFiscale);
            if (data == null || !data.Any())
            {
                return ServiceResult<IEnumerable<DepenseParPeriodeAllocartionDto>>.Failure(
                    ServiceErrorType.NotFound, $"Aucune dépense trouvée pour l'année fiscale {anneeFiscale}.");
            }

            return ServiceResult<IEnumerable<DepenseParPeriodeAllocartionDto>>.Success(data);
        }

        public async Task<ServiceResult<IEnumerable<DepenseMinistereParAlineaDto>>> GetMinistereParAlineaAsync(
            ClaimsPrincipal currentUser, string anneeFiscale, string ministereId)
        {
            if (string.IsNullOrWhiteSpace(anneeFiscale) || string.IsNullOrWhiteSpace(ministereId))
            {
                return ServiceResult<IEnumerable<DepenseMinistereParAlineaDto>>.Failure(
                    ServiceErrorType.Validation, "L'année fiscale et le ministère sont des champs obligatoires.");
            }

            // The guard runs after input validation and before any data access. A blank
            // ministereId is therefore reported as Validation rather than Forbidden, and a refused
            // caller never triggers a repository call. A non-null return is the ready-made failure
            // to hand back.
            var ownershipError = EnsureOwnMinistere<IEnumerable<DepenseMinistereParAlineaDto>>(currentUser, ministereId);
            if (ownershipError != null) return ownershipError;

            var data = await _repository.GetDepensesMinistereParAlineaAsync(anneeFiscale, ministereId);
            if (data == null || !data.Any())
            {
                return ServiceResult<IEnumerable<DepenseMinistereParAlineaDto>>.Failure(
                    ServiceErrorType.NotFound,
                    $"Aucune dépense trouvée pour l'année fiscale {anneeFiscale} et le ministère {ministereId}.");
            }

            return ServiceResult<IEnumerable<DepenseMinistereParAlineaDto>>.Success(data);
        }

        public async Task<ServiceResult<IEnumerable<DepenseMinistereParSectionDto>>> GetMinistereParSectionAsync(
            ClaimsPrincipal currentUser, string anneeFiscale, string ministereId)
        {
            if (string.IsNullOrWhiteSpace(anneeFiscale) || string.IsNullOrWhiteSpace(ministereId))
            {
                return ServiceResult<IEnumerable<DepenseMinistereParSectionDto>>.Failure(
                    ServiceErrorType.Validation, "L'année fiscale et le ministère sont des champs obligatoires.");
            }

            // Same guard as the alinea view. The type argument must match this method's result
            // type so the failure can be returned as it is.
            var ownershipError = EnsureOwnMinistere<IEnumerable<DepenseMinistereParSectionDto>>(currentUser, ministereId);
            if (ownershipError != null) return ownershipError;

            var data = await _repository.GetDepensesMinistereParSectionAsync(anneeFiscale, ministereId);
            if (data == null || !data.Any())
            {
                return ServiceResult<IEnumerable<DepenseMinistereParSectionDto>>.Failure(
                    ServiceErrorType.NotFound,
                    $"Aucune dépense trouvée pour l'année fiscale {anneeFiscale} et le ministère {ministereId}.");
            }

            return ServiceResult<IEnumerable<DepenseMinistereParSectionDto>>.Success(data);
        }

        /// <summary>
        /// Returns null when the caller may read ministereId and a Forbidden failure otherwise,
        /// which lets each caller write a single early return. It is generic in T so one guard
        /// serves every result type.
        /// </summary>
        private ServiceResult<T>? EnsureOwnMinistere<T>(ClaimsPrincipal currentUser, string ministereId)
        {
            var ownMinistereId = currentUser.FindFirstValue("MinistereId");
            // A token with no MinistereId claim is refused outright instead of compared, so a
            // missing claim never matches any id.
            if (string.IsNullOrEmpty(ownMinistereId))
            {
                _logger.LogWarning("Accès refusé : aucun MinistereId présent dans le jeton de l'appelant.");
                return ServiceResult<T>.Failure(ServiceErrorType.Forbidden);
            }

            // The match is ordinal and case-insensitive, so claim "m01" and request "M01" match.
            // Anything else is logged with both ids and refused. Forbidden failures carry no
            // message, so Errors stays empty.
            if (!string.Equals(ownMinistereId, ministereId, StringComparison.OrdinalIgnoreCase))
            {
                _logger.LogWarning(
                    "Accès refusé : le GrandCommis du ministère {Own} a tenté de consulter le ministère {Target}.",
                    ownMinistereId,
                    ministereId);
                return ServiceResult<T>.Failure(ServiceErrorType.Forbidden);
            }

            // Here null means access is allowed, not that an error occurred.
            return null;
        }
    }
}
