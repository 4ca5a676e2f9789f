using MyApi.Enums;

namespace MyApi.Dtos
{
    /// <summary>
    /// Totaux des dépenses d'une année fiscale.
    /// </summary>
    public class DepenseGlobalAnneeFiscaleDto
    {
        public string AnneeFiscale { get; set; } = string.Empty;
        public int NombreMinistere { get; set; }
        public decimal TotalMontantAlloue { get; set; }
        public decimal TotalMontantEngage { get; set; }
        public decimal TotalMontantDepense { get; set; }
    }

    /// <summary>
    /// Dépenses de tous les ministères pour un article.
    /// </summary>
    public class DepenseParArticleDto
    {
        public string ArticleId { get; set; } = string.Empty;
        public string ArticleDesignation { get; set; } = string.Empty;
        public decimal MontantAlloue { get; set; }
        public decimal MontantEngage { get; set; }
        public decimal MontantDepense { get; set; }
    }

    /// <summary>
    /// Dépenses d'un ministère pour un article.
    /// </summary>
    public class DepenseMinistereParArticleDto : DepenseParArticleDto
    {
    }

    /// <summary>
    /// Dépenses d'une période d'allocation.
    /// </summary>
    public class DepenseParPeriodeAllocartionDto
    {
        public PeriodeFiscale Mois { get; set; }
        public string AnneeFiscale { get; set; } = string.Empty;
        public decimal MontantAlloue { get; set; }
        public decimal MontantEngage { get; set; }
        public decimal MontantDepense { get; set; }
    }

    /// <summary>
    /// Dépenses d'un ministère pour un alinéa.
    /// </summary>
    public class DepenseMinistereParAlineaDto
    {
        public int AlineaId { get; set; }
        public string AlineaDesignation { get; set; } = string.Empty;
        public decimal MontantAlloue { get; set; }
        public decimal MontantEngage { get; set; }
        public decimal MontantDepense { get; set; }
    }

    /// <summary>
    /// Dépenses d'un ministère pour une section.
    /// </summary>
    public class DepenseMinistereParSectionDto
    {
        public string SectionId { get; set; } = string.Empty;
        public string SectionDesignation { get; set; } = string.Empty;
        public decimal MontantAlloue { get; set; }
        public decimal MontantEngage { get; set; }
        public decimal MontantDepense { get; set; }
    }
}
