namespace MyApi.Models
{
    /// <summary>
    /// Département, code de 2 caractères.
    /// </summary>
    public class Departement
    {
        public string Id { get; set; } = string.Empty;
        public string Sigle { get; set; } = string.Empty;
        public string Designation { get; set; } = string.Empty;
    }
}
