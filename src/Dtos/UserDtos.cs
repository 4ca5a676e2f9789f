namespace MyApi.Dtos
{
    /// <summary>
    /// Demande de création d'un compte ; le mot de passe temporaire est généré et envoyé par email.
    /// </summary>
    public class RegisterModel
    {
        public string Username { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Prenom { get; set; } = string.Empty;
        public string Nom { get; set; } = string.Empty;
        public string? Sexe { get; set; }
        public string? NIF { get; set; }
        public string? NINU { get; set; }
        public string? MinisterId { get; set; }
        public string? SectionId { get; set; }
        public string? PhoneNumber { get; set; }
        public string Role { get; set; } = string.Empty;
    }

    /// <summary>
    /// Modification d'un compte : seuls les champs non nuls sont appliqués.
    /// </summary>
    public class UpdateUserModel
    {
        public string? Prenom { get; set; }
        public string? Nom { get; set; }
        public string? Sexe { get; set; }
        public string? PhoneNumber { get; set; }
        public string? NINU { get; set; }
        public string? NIF { get; set; }
        public string? Email { get; set; }
        public string? MinisterId { get; set; }
        public string? SectionId { get; set; }
        public string? Role { get; set; }
    }

    /// <summary>
    /// Compte créé et son rôle.
    /// </summary>
    public class CreatedUserDto
    {
        public string? Username { get; set; }
        public string Role { get; set; } = string.Empty;
    }

    /// <summary>
    /// Un compte tel que le listent les routes utilisateur.
    /// </summary>
    public class UserListItemDto
    {
        public string Id { get; set; } = string.Empty;
        public string Nom { get; set; } = string.Empty;
        public string Prenom { get; set; } = string.Empty;
        public string? Sexe { get; set; }
        public string? Email { get; set; }
        public string? UserName { get; set; }
        public string? MinistereId { get; set; }
        public string? SectionId { get; set; }
        public string? PhoneNumber { get; set; }
        public string? Nif { get; set; }
        public string? Ninu { get; set; }
        public string CreationUser { get; set; } = string.Empty;
        public DateTime CreationDate { get; set; }
        public string? UpdateUser { get; set; }
        public DateTime? UpdateDate { get; set; }
        public List<string> Roles { get; set; } = new();
    }

    /// <summary>
    /// Le compte de l'utilisateur connecté.
    /// </summary>
    public class UserInfoDto
    {
        public string Nom { get; set; } = string.Empty;
        public string Prenom { get; set; } = string.Empty;
        public string? Sexe { get; set; }
        public string? Email { get; set; }
        public string? PhoneNumber { get; set; }
        public string? MinistereId { get; set; }
        public string? SectionId { get; set; }
        public List<string> Roles { get; set; } = new();
    }

    /// <summary>
    /// Identifiants de connexion.
    /// </summary>
    public class LoginModel
    {
        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
    }
}
