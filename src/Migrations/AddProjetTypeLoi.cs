namespace MyApi.Migrations;

/// <inheritdoc />
public partial class AddProjetTypeLoi : Microsoft.EntityFrameworkCore.Migrations.Migration
{
}
