namespace MyApi.Models
{
    /// <summary>
    /// Commune d'un département.
    /// </summary>
    public class Commune
    {
        public int Id { get; set; }
        public string Designation { get; set; } = string.Empty;
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string DepartementId { get; set; } = string.Empty;
        public Departement Departement { get; set; } = null!;
    }
}
