/*
 * Exchanges a user name and password for a signed token. Login finds the account through
 * Identity's UserManager and checks the password. It then loads the account's roles and passes the
 * user, the roles and the injected configuration to JwtTokenHelper.GenerateToken, which reads the
 * Jwt settings from that configuration.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using MyApi.Dtos;
using MyApi.Helper;
using MyApi.Models;

namespace MyApi.Controllers
{
    /// <summary>
    /// Connexion : échange un nom d'utilisateur et un mot de passe contre un jeton JWT.
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    public class AuthController : ControllerBase
    {
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly IConfiguration _configuration;

        public AuthController(UserManager<ApplicationUser> userManager, IConfiguration configuration)
        {
            _userManager = userManager;
            _configuration = configuration;
        }

        [HttpPost("login")]
        public async Task<ActionResult> Login(LoginModel model)
        {
            var user = await _userManager.FindByNameAsync(model.UserName);
            // An unknown user name and a wrong password both give the same bare 401, so the
            // response never says which check failed. CheckPasswordAsync runs only when the lookup
            // found a user.
            if (user == null || !await _userManager.CheckPasswordAsync(user, model.Password))
                return Unauthorized();

            // Each role becomes one role claim in the token, so the roles must be read before the
            // token is built.
            var roles = await _userManager.GetRolesAsync(user);
            return Ok(new { token = JwtTokenHelper.GenerateToken(user, roles, _configuration) });
        }
    }
}
