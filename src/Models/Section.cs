namespace MyApi.Models
{
    /// <summary>
    /// Section, code de 7 caractères.
    /// </summary>
    public class Section
    {
        public string Id { get; set; } = string.Empty;
        public string Designation { get; set; } = string.Empty;
    }
}
