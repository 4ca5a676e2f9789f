using MyApi.Dtos;
using MyApi.Shared;
using System.Security.Claims;

namespace MyApi.IService
{
    /// <summary>
    /// Comptes du personnel sous les règles de rôle.
    /// </summary>
    public interface IUserService
    {
        Task<ServiceResult<CreatedUserDto>> CreateUserAsync(ClaimsPrincipal currentUser, RegisterModel model);
        Task<ServiceResult<IEnumerable<UserListItemDto>>> GetUsersAsync(ClaimsPrincipal currentUser);
        Task<ServiceResult<UserInfoDto>> GetLoggedInUserInfoAsync(ClaimsPrincipal currentUser);
        Task<ServiceResult<UserListItemDto>> UpdateUserAsync(ClaimsPrincipal currentUser, string userId, UpdateUserModel model);
    }
}
