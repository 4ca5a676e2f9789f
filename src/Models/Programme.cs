namespace MyApi.Models
{
    /// <summary>
    /// Programme auquel appartiennent les projets.
    /// </summary>
    public class Programme
    {
        public int Id { get; set; }
        public string Designation { get; set; } = string.Empty;
    }
}
