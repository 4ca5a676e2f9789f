using Microsoft.AspNetCore.Identity;

namespace MyApi.Models
{
    /// <summary>
    /// Compte du personnel. MinistereId, SectionId et NIF sont de simples codes, sans clé
    /// étrangère.
    /// </summary>
    public class ApplicationUser : IdentityUser
    {
        public string Prenom { get; set; } = string.Empty;
        public string Nom { get; set; } = string.Empty;
        public string? Sexe { get; set; }
        public string? NIF { get; set; }
        public string NINU { get; set; } = string.Empty;
        public string? MinistereId { get; set; }
        public string? SectionId { get; set; }
        public string CreationUser { get; set; } = string.Empty;
        public DateTime CreationDate { get; set; } = DateTime.UtcNow;
        public string? UpdateUser { get; set; }
        public DateTime? UpdateDate { get; set; }
    }
}
