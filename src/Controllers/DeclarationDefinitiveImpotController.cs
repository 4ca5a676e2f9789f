/*
 * Returns tax declarations for a NIF and fiscal year to signed-in callers only, as the class-level
 * Authorize covers the action. The signed-in principal goes to the service along with both query
 * values. The service answers with either a value or an error type, which the shared ToErrorResult
 * extension turns into a response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using MyApi.IService;
using MyApi.Shared;

namespace MyApi.Controllers
{
    /// <summary>
    /// Déclarations définitives d'impôt du contribuable connecté, pour son propre NIF.
    /// </summary>
    [ApiController]
    [Authorize]
    [Route("api/[controller]")]
    public class DeclarationDefinitiveImpotController : ControllerBase
    {
        private readonly IDeclarationDefinitiveImpotService _declarationService;

        public DeclarationDefinitiveImpotController(IDeclarationDefinitiveImpotService declarationService)
        {
            _declarationService = declarationService;
        }

        [HttpGet]
        public async Task<ActionResult> GetDeclaration([FromQuery] string nif, [FromQuery] string anneeFiscale)
        {
            var result = await _declarationService.GetDeclarationAsync(User, nif, anneeFiscale);
            // On success the value is returned with 200; any failure is mapped from its error type
            // and messages.
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }
    }
}
