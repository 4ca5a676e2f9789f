/*
 * Lists the investment projects of one department for a fiscal year to any caller. The department
 * id comes from the path and the year from the query string, both passed unchanged to
 * IProjetService. Its result becomes 200 with the value or the response ToErrorResult chooses.
 */
using Microsoft.AspNetCore.Mvc;
using MyApi.IService;
using MyApi.Shared;

namespace MyApi.Controllers
{
    /// <summary>
    /// Projets d'investissement d'un département, ouverts à tout appelant.
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    public class ProjetController : ControllerBase
    {
        private readonly IProjetService _projetService;

        public ProjetController(IProjetService projetService)
        {
            _projetService = projetService;
        }

        [HttpGet("departement/{departementId}")]
        public async Task<ActionResult> GetProjetsParDepartement(string departementId, [FromQuery] string anneeFiscale)
        {
            var result = await _projetService.GetProjetsParDepartementAsync(departementId, anneeFiscale);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }
    }
}
