/*
 * Manages staff accounts for signed-in callers only, as the class-level Authorize covers every
 * action. Each action hands the current principal to IUserService together with any route or body
 * data, and no attribute here requires a particular role. The result is mapped to 200 with the
 * value or to ToErrorResult's response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using MyApi.Dtos;
using MyApi.IService;
using MyApi.Shared;

namespace MyApi.Controllers
{
    /// <summary>
    /// Comptes du personnel ; le service applique les règles de rôle à l'appelant connecté.
    /// </summary>
    [ApiController]
    [Authorize]
    [Route("api/[controller]")]
    public class UserController : ControllerBase
    {
        private readonly IUserService _userService;

        public UserController(IUserService userService)
        {
            _userService = userService;
        }

        [HttpPost]
        public async Task<ActionResult> CreateUser(RegisterModel model)
        {
            var result = await _userService.CreateUserAsync(User, model);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        [HttpGet]
        public async Task<ActionResult> GetUsers()
        {
            var result = await _userService.GetUsersAsync(User);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        /// <summary>
        /// Takes no id, only the principal from the current token, so the account read is the one
        /// behind that token.
        /// </summary>
        [HttpGet("me")]
        public async Task<ActionResult> GetLoggedInUserInfo()
        {
            var result = await _userService.GetLoggedInUserInfoAsync(User);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }

        /// <summary>
        /// The target account id comes from the path while the caller comes from the principal, so
        /// the service receives both who is asking and which account is to change.
        /// </summary>
        [HttpPut("{userId}")]
        public async Task<ActionResult> UpdateUser(string userId, UpdateUserModel model)
        {
            var result = await _userService.UpdateUserAsync(User, userId, model);
            return result.Succeeded ? Ok(result.Value) : this.ToErrorResult(result.ErrorType, result.Errors);
        }
    }
}
