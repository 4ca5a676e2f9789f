/*
 * Serves forward-looking budget figures: yearly totals, totals for one article, a ministry's
 * yearly and per-period figures, and one section. Each method checks the shape of its inputs
 * locally (required, fixed length, or a defined enum value). It then makes one repository call and
 * maps a null result to NotFound. There is no caller-ownership check here. Results are single
 * DTOs, so emptiness is tested only as null.
 */
using MyApi.Dtos;
using MyApi.Enums;
using MyApi.IDataRepository;
using MyApi.IService;
using MyApi.Shared;

namespace MyApi.Service
{
    public class PerspectiveService : IPerspectiveService
    {
        private readonly IPerspectiveRepository _repository;
        private readonly ILogger<PerspectiveService> _logger;

        public PerspectiveService(IPerspectiveRepository repository, ILogger<PerspectiveService> logger)
        {
            _repository = repository;
            _logger = logger;
        }

        /// <summary>
        /// This method takes no input, so there is no Validation branch; the only failure is a null
        /// repository result.
        /// </summary>
        public async Task<ServiceResult<PerspectiveBudgetTotalParAnneeDto>> GetBudgetTotalParAnneeAsync()
        {
            var data = await _repository.GetPerspectiveBudgetTotalParAnneeAsync();
            if (data == null)
            {
                return ServiceResult<PerspectiveBudgetTotalParAnneeDto>.Failure(
                    ServiceErrorType.NotFound, "Aucune donnée budgétaire trouvée.");
            }

            return ServiceResult<PerspectiveBudgetTotalParAnneeDto>.Success(data);
        }

        public async Task<ServiceResult<PerspectiveBudgetArticleDto>> GetBudgetTotalParArticleAsync(string articleId)
        {
            if (string.IsNullOrWhiteSpace(articleId))
            {
                return ServiceResult<PerspectiveBudgetArticleDto>.Failure(
                    ServiceErrorType.Validation, "L'article est un champ obligatoire.");
            }

            // Length counts UTF-16 characters and is checked after the blank check, so "A" passes
            // while "AB" or " A" fail. The character itself is not restricted.
            if (articleId.Length != 1)
            {
                return ServiceResult<PerspectiveBudgetArticleDto>.Failure(
                    ServiceErrorType.Validation, "L'article doit avoir un seul caractère.");
            }

            // Reached only with a single non-blank character, so the repository never receives an
            // empty or longer article code.
            var data = await _repository.GetPerspectiveBudgetTotalParArticleAsync(articleId);
            if (data == null)
            {
                return ServiceResult<PerspectiveBudgetArticleDto>.Failure(
                    ServiceErrorType.NotFound, $"Aucune donnée trouvée pour l'article {articleId}.");
            }

            return ServiceResult<PerspectiveBudgetArticleDto>.Success(data);
        }

        public async Task<ServiceResult<PerspectiveBudgetAnneeDto>> GetBudgetAnneeAsync(string ministereId)
        {
            if (string.IsNullOrWhiteSpace(ministereId))
            {
                return ServiceResult<PerspectiveBudgetAnneeDto>.Failure(
                    ServiceErrorType.Validation, "Le ministère est un champ obligatoire.");
            }

            // The ministry id is checked only for blankness, with no length rule, unlike the
            // article and section codes.
            var data = await _repository.GetPerspectiveBudgetAnneeAsync(ministereId);
            if (data == null)
            {
                return ServiceResult<PerspectiveBudgetAnneeDto>.Failure(
                    ServiceErrorType.NotFound, $"Aucune donnée trouvée pour le ministère {ministereId}.");
            }

            return ServiceResult<PerspectiveBudgetAnneeDto>.Success(data);
        }

        public async Task<ServiceResult<PerspectiveBudgetPeriodeAllocationDto>> GetBudgetPeriodeAsync(
            string ministereId, int periode)
        {
            if (string.IsNullOrWhiteSpace(ministereId))
            {
                return ServiceResult<PerspectiveBudgetPeriodeAllocationDto>.Failure(
                    ServiceErrorType.Validation, "Le ministère est un champ obligatoire.");
            }

            // Enum.IsDefined accepts only integers equal to a declared PeriodeFiscale member, and
            // an undefined value returns Validation before any query. The range given in the
            // message is text only and is not checked separately.
            if (!Enum.IsDefined(typeof(PeriodeFiscale), periode))
            {
                return ServiceResult<PerspectiveBudgetPeriodeAllocationDto>.Failure(
                    ServiceErrorType.Validation, $"La période {periode} est invalide. Valeurs acceptées : 1 (Octobre) à 13 (Correction).");
            }

            var data = await _repository.GetPerspectiveBudgetPeriodeAsync(ministereId, periode);
            if (data == null)
            {
                return ServiceResult<PerspectiveBudgetPeriodeAllocationDto>.Failure(
                    ServiceErrorType.NotFound, $"Aucune donnée trouvée pour le ministère {ministereId} et la période {periode}.");
            }

            return ServiceResult<PerspectiveBudgetPeriodeAllocationDto>.Success(data);
        }

        public async Task<ServiceResult<PerspectiveBudgetSectionDto>> GetBudgetSectionAsync(string sectionId)
        {
            if (string.IsNullOrWhiteSpace(sectionId))
            {
                return ServiceResult<PerspectiveBudgetSectionDto>.Failure(
                    ServiceErrorType.Validation, "La section est un champ obligatoire.");
            }

            // The code must be exactly 7 characters: "1234567" passes and "123456" fails. Content
            // and case are not checked, and surrounding spaces count toward the length.
            if (sectionId.Length != 7)
            {
                return ServiceResult<PerspectiveBudgetSectionDto>.Failure(
                    ServiceErrorType.Validation, "Le code section doit avoir 7 caractères.");
            }

            var data = await _repository.GetPerspectiveBudgetSectionAsync(sectionId);
            if (data == null)
            {
                return ServiceResult<PerspectiveBudgetSectionDto>.Failure(
                    ServiceErrorType.NotFound, $"Aucune donnée trouvée pour la section {sectionId}.");
            }

            return ServiceResult<PerspectiveBudgetSectionDto>.Success(data);
        }
    }
}
