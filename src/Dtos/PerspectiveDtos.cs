namespace MyApi.Dtos
{
    /// <summary>
    /// Budget de toutes les années fiscales.
    /// </summary>
    public class PerspectiveBudgetTotalParAnneeDto
    {
        public int NombreAnneeFiscale { get; set; }
        public List<EvolutionBudgetAnneeDto> EvolutionAnnuelle { get; set; } = new();
    }

    /// <summary>
    /// Totaux d'une année fiscale.
    /// </summary>
    public class EvolutionBudgetAnneeDto
    {
        public string AnneeFiscale { get; set; } = string.Empty;
        public int NombreMinistere { get; set; }
        public decimal TotalMontantAlloue { get; set; }
        public decimal TotalMontantEngage { get; set; }
        public decimal TotalMontantDepense { get; set; }
    }

    /// <summary>
    /// Évolution d'un article au fil des années.
    /// </summary>
    public class PerspectiveBudgetArticleDto
    {
        public string ArticleId { get; set; } = string.Empty;
        public string ArticleDesignation { get; set; } = string.Empty;
        public List<EvolutionBudgetArticleAnneeDto> EvolutionAnnuelle { get; set; } = new();
    }

    /// <summary>
    /// Totaux d'un article pour une année fiscale.
    /// </summary>
    public class EvolutionBudgetArticleAnneeDto
    {
        public string AnneeFiscale { get; set; } = string.Empty;
        public decimal TotalMontantAlloue { get; set; }
        public decimal TotalMontantEngage { get; set; }
        public decimal TotalMontantDepense { get; set; }
    }

    /// <summary>
    /// Évolution d'un ministère au fil des années.
    /// </summary>
    public class PerspectiveBudgetAnneeDto
    {
        public string MinistereId { get; set; } = string.Empty;
        public string MinistereDesignation { get; set; } = string.Empty;
        public List<EvolutionBudgetAnneeDto> EvolutionAnnuelle { get; set; } = new();
    }

    /// <summary>
    /// Évolution d'une période d'allocation d'un ministère au fil des années.
    /// </summary>
    public class PerspectiveBudgetPeriodeAllocationDto
    {
        public string MinistereId { get; set; } = string.Empty;
        public string MinistereDesignation { get; set; } = string.Empty;
        public List<DepenseParPeriodeAllocartionDto> EvolutionMensuelle { get; set; } = new();
    }

    /// <summary>
    /// Évolution d'une section au fil des années.
    /// </summary>
    public class PerspectiveBudgetSectionDto
    {
        public string SectionId { get; set; } = string.Empty;
        public string SectionDesignation { get; set; } = string.Empty;
        public List<EvolutionBudgetSectionAnneeDto> EvolutionAnnuelle { get; set; } = new();
    }

    /// <summary>
    /// Totaux d'une section pour une année fiscale.
    /// </summary>
    public class EvolutionBudgetSectionAnneeDto
    {
        public string AnneeFiscale { get; set; } = string.Empty;
        public decimal TotalMontantAlloue { get; set; }
        public decimal TotalMontantEngage { get; set; }
        public decimal TotalMontantDepense { get; set; }
    }
}
