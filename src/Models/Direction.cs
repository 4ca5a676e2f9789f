namespace MyApi.Models
{
    /// <summary>
    /// Direction d'un ministère, rattachée à une section.
    /// </summary>
    public class Direction
    {
        public int Id { get; set; }
        public string Designation { get; set; } = string.Empty;
        public string SectionId { get; set; } = string.Empty;
        public Section Section { get; set; } = null!;
    }
}
