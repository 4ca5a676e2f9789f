using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using MyApi.Models;

namespace MyApi.Helper
{
    /// <summary>
    /// Fabrique le jeton de connexion, signé avec la clé de la section "Jwt" de la configuration.
    /// </summary>
    public static class JwtTokenHelper
    {
        /// <summary>
        /// Porte l'id (NameIdentifier), le nom, un claim par rôle, et "MinistereId" et "NIF"
        /// quand l'utilisateur en a.
        /// </summary>
        public static string GenerateToken(ApplicationUser user, IEnumerable<string> roles, IConfiguration configuration)
        {
            var claims = new List<Claim>
            {
                new(ClaimTypes.NameIdentifier, user.Id),
                new(ClaimTypes.Name, user.UserName ?? string.Empty)
            };
            claims.AddRange(roles.Select(role => new Claim(ClaimTypes.Role, role)));
            if (!string.IsNullOrEmpty(user.MinistereId)) claims.Add(new Claim("MinistereId", user.MinistereId));
            if (!string.IsNullOrEmpty(user.NIF)) claims.Add(new Claim("NIF", user.NIF));

            var token = new JwtSecurityToken(
                issuer: configuration["Jwt:Issuer"],
                audience: configuration["Jwt:Audience"],
                claims: claims,
                expires: DateTime.UtcNow.AddHours(8),
                signingCredentials: new SigningCredentials(GetSigningKey(configuration), SecurityAlgorithms.HmacSha256));
            return new JwtSecurityTokenHandler().WriteToken(token);
        }

        public static SymmetricSecurityKey GetSigningKey(IConfiguration configuration)
            => new(Encoding.UTF8.GetBytes(configuration["Jwt:Key"]!));
    }
}
