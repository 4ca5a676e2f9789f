/*
 * Looks up the projects of one department for a fiscal year and returns a ServiceResult. Blank
 * inputs, or a department code that is not exactly two characters long, give Validation. A null
 * repository result gives NotFound. Otherwise the DTO is passed through unchanged.
 */
using MyApi.Dtos;
using MyApi.IDataRepository;
using MyApi.IService;
using MyApi.Shared;

namespace MyApi.Service
{
    public class ProjetService : IProjetService
    {
        private readonly IProjetRepository _repository;
        private readonly ILogger<ProjetService> _logger;

        public ProjetService(IProjetRepository repository, ILogger<ProjetService> logger)
        {
            _repository = repository;
            _logger = logger;
        }

        public async Task<ServiceResult<ProjetsParDepartementDto>> GetProjetsParDepartementAsync(
            string departementId, string anneeFiscale)
        {
            if (string.IsNullOrWhiteSpace(departementId) || string.IsNullOrWhiteSpace(anneeFiscale))
            {
                return ServiceResult<ProjetsParDepartementDto>.Failure(
                    ServiceErrorType.Validation, "Le code département et l'année fiscale sont des champs obligatoires.");
            }

            // Only the length is enforced, so "07" and "2A" both pass and "7" fails. The fiscal
            // year has no format check beyond being non-blank.
            if (departementId.Length != 2)
            {
                return ServiceResult<ProjetsParDepartementDto>.Failure(
                    ServiceErrorType.Validation, "Le code département doit avoir 2 caractères.");
            }

            var data = await _repository.GetProjetsParDepartementAsync(departementId, anneeFiscale);
            if (data == null)
            {
                return ServiceResult<ProjetsParDepartementDto>.Failure(
                    ServiceErrorType.NotFound,
                    $"Aucun projet trouvé pour le département {departementId} pour l'année fiscale {anneeFiscale}.");
            }

            return ServiceResult<ProjetsParDepartementDto>.Success(data);
        }
    }
}
