using MyApi.Dtos;

namespace MyApi.IDataRepository
{
    /// <summary>
    /// Requêtes liées aux projets.
    /// </summary>
    public interface IProjetRepository
    {
        Task<ProjetsParDepartementDto?> GetProjetsParDepartementAsync(string departementId, string anneeFiscale);
    }
}
