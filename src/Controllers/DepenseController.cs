/*
 * Serves spending figures for a fiscal year. Each action forwards its query values to
 * IDepenseService and returns either 200 with the value or the response ToErrorResult picks for
 * the error type. There is no class-level Authorize, so the global, per-ministry, per-article and
 * per-period totals are open to anonymous callers. Only the alinea and section breakdowns require
 * a signed-in caller, and those also pass the principal to the service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using MyApi.IService;
using MyApi.Shared;

namespace MyApi.Controllers
{
    /// <summary>
    /// Dépenses d'une année fiscale. Les détails par alinéa et par section sont réservés au
    /// ministère de l'appelant connecté.
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    public class DepenseController : ControllerBase
    {
        private readonly IDepenseService _depenseService;

        public DepenseController(IDepenseService depenseService)
        {
            _depenseService = depenseService;
        }

        [HttpGet("global")]
        public async Task<ActionResult> GetGlobal([FromQuery] string anneeFiscale)
        {
            var result = await _depenseService.GetGlobalAnneeFiscaleAsync(anneeFiscale);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        /// <summary>
        /// Gives the same per-article totals as the article route, narrowed to one ministry, and
        /// unlike the alinea and section routes it needs no sign-in.
        /// </summary>
        [HttpGet("ministere")]
        public async Task<ActionResult> GetParMinistere([FromQuery] string anneeFiscale, [FromQuery] string ministereId)
        {
            var result = await _depenseService.GetParMinistereAsync(anneeFiscale, ministereId);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        [HttpGet("article")]
        public async Task<ActionResult> GetTotalParArticle([FromQuery] string anneeFiscale)
        {
            var result = await _depenseService.GetTotalParArticleAsync(anneeFiscale);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        [HttpGet("periode")]
        public async Task<ActionResult> GetParPeriodeAllocation([FromQuery] string anneeFiscale)
        {
            var result = await _depenseService.GetParPeriodeAllocationAsync(anneeFiscale);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        /// <summary>
        /// Authorize here only requires a signed-in caller. The User principal is handed on with
        /// the requested ministry id, and the token carries a MinistereId claim when the account
        /// has one.
        /// </summary>
        [Authorize]
        [HttpGet("ministere/alinea")]
        public async Task<ActionResult> GetMinistereParAlinea([FromQuery] string anneeFiscale, [FromQuery] string ministereId)
        {
            var result = await _depenseService.GetMinistereParAlineaAsync(User, anneeFiscale, ministereId);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        /// <summary>
        /// Follows the same access pattern as the alinea route: sign-in is enforced here, and the
        /// principal is forwarded with the ministry id.
        /// </summary>
        [Authorize]
        [HttpGet("ministere/section")]
        public async Task<ActionResult> GetMinistereParSection([FromQuery] string anneeFiscale, [FromQuery] string ministereId)
        {
            var result = await _depenseService.GetMinistereParSectionAsync(User, anneeFiscale, ministereId);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }
    }
}
