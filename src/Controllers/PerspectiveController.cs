/*
 * Exposes multi-year budget trends to any caller, since neither the class nor its actions carry an
 * authorization attribute. Each action passes its route values straight to IPerspectiveService. It
 * returns 200 with the value on success, otherwise the response ToErrorResult builds from the
 * error type and messages. The identifiers come from the path rather than the query string, and no
 * fiscal year is taken.
 */
using Microsoft.AspNetCore.Mvc;
using MyApi.IService;
using MyApi.Shared;

namespace MyApi.Controllers
{
    /// <summary>
    /// Évolution du budget au fil des années, ouverte à tout appelant.
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    public class PerspectiveController : ControllerBase
    {
        private readonly IPerspectiveService _perspectiveService;

        public PerspectiveController(IPerspectiveService perspectiveService)
        {
            _perspectiveService = perspectiveService;
        }

        [HttpGet("annee")]
        public async Task<ActionResult> GetBudgetTotalParAnnee()
        {
            var result = await _perspectiveService.GetBudgetTotalParAnneeAsync();
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        [HttpGet("article/{articleId}")]
        public async Task<ActionResult> GetBudgetTotalParArticle(string articleId)
        {
            var result = await _perspectiveService.GetBudgetTotalParArticleAsync(articleId);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        [HttpGet("ministere/{ministereId}")]
        public async Task<ActionResult> GetBudgetAnnee(string ministereId)
        {
            var result = await _perspectiveService.GetBudgetAnneeAsync(ministereId);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        /// <summary>
        /// Because periode is an int, a non-numeric path segment fails model binding. Any integer,
        /// including values outside PeriodeFiscale's 1 to 13, reaches the service unchanged.
        /// </summary>
        [HttpGet("ministere/{ministereId}/periode/{periode}")]
        public async Task<ActionResult> GetBudgetPeriode(string ministereId, int periode)
        {
            var result = await _perspectiveService.GetBudgetPeriodeAsync(ministereId, periode);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        [HttpGet("section/{sectionId}")]
        public async Task<ActionResult> GetBudgetSection(string sectionId)
        {
            var result = await _perspectiveService.GetBudgetSectionAsync(sectionId);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }
    }
}
