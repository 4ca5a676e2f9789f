namespace MyApi.Dtos
{
    /// <summary>
    /// Projets d'un département pour une année fiscale.
    /// </summary>
    public class ProjetsParDepartementDto
    {
        public string DepartementId { get; set; } = string.Empty;
        public string DepartementSigle { get; set; } = string.Empty;
        public string DepartementDesignation { get; set; } = string.Empty;
        public int NombreProjets { get; set; }
        public List<ProjetDepartementDto> Projets { get; set; } = new();
    }

    /// <summary>
    /// Un projet dans une commune du département.
    /// </summary>
    public class ProjetDepartementDto
    {
        public int ProjetId { get; set; }
        public string ProjetDesignation { get; set; } = string.Empty;
        public string AnneeFiscale { get; set; } = string.Empty;
        public ProgrammeDto Programme { get; set; } = new();
        public CommuneDto Commune { get; set; } = new();
        public FinancementDto? Financement { get; set; }
    }

    /// <summary>
    /// Programme d'un projet.
    /// </summary>
    public class ProgrammeDto
    {
        public int Id { get; set; }
        public string Designation { get; set; } = string.Empty;
    }

    /// <summary>
    /// Commune d'un projet et ses coordonnées.
    /// </summary>
    public class CommuneDto
    {
        public int Id { get; set; }
        public string Designation { get; set; } = string.Empty;
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>
    /// Financement d'un projet pour son année fiscale.
    /// </summary>
    public class FinancementDto
    {
        public decimal MontantAlloue { get; set; }
        public decimal MontantAutorise { get; set; }
        public BailleurDto Bailleur { get; set; } = new();
    }

    /// <summary>
    /// Bailleur d'un financement.
    /// </summary>
    public class BailleurDto
    {
        public int Id { get; set; }
        public string Designation { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string TypeFinancement { get; set; } = string.Empty;
    }
}
