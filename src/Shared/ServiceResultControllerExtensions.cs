/*
 * Maps a failed ServiceResult's error category onto an ASP.NET Core response: Validation gives
 * 400, Unauthorized 401, NotFound 404 and Conflict 409. Only the 400, 404 and 409 responses carry
 * an errors body.
 */
using Microsoft.AspNetCore.Mvc;

namespace MyApi.Shared
{
    public static class ServiceResultControllerExtensions
    {
        public static ActionResult ToErrorResult(this ControllerBase controller, ServiceErrorType errorType, IReadOnlyList<string> errors)
            => errorType switch
            {
                ServiceErrorType.Validation => controller.BadRequest(new { errors }),
                ServiceErrorType.Unauthorized => controller.Unauthorized(),
                ServiceErrorType.Forbidden => controller.Forbid(),
                ServiceErrorType.NotFound => controller.NotFound(new { errors }),
                ServiceErrorType.Conflict => controller.Conflict(new { errors }),
                _ => controller.StatusCode(500)
            };
    }
}
