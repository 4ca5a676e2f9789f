namespace MyApi.Migrations;

/// <inheritdoc />
[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(MyApi.Data.AppDbContext))]
[Microsoft.EntityFrameworkCore.Migrations.Migration("20260415171614_AddProjetTypeLoi")]
public partial class AddProjetTypeLoi : Microsoft.EntityFrameworkCore.Migrations.Migration
{
    /// <inheritdoc />
    protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
    {
    }
}
