using MyApi.Dtos;
using MyApi.Shared;

namespace MyApi.IService
{
    /// <summary>
    /// Projets d'investissement par département.
    /// </summary>
    public interface IProjetService
    {
        Task<ServiceResult<ProjetsParDepartementDto>> GetProjetsParDepartementAsync(string departementId, string anneeFiscale);
    }
}
