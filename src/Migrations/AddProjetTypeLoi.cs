using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using MyApi.Data;

#nullable disable

namespace MyApi.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20260415171614_AddProjetTypeLoi")]
    public partial class AddProjetTypeLoi : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "DepenseInvestissements",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false),
                    AlineaId = table.Column<int>(nullable: false),
                    BailleurId = table.Column<int>(nullable: false),
                    ProjetId = table.Column<int>(nullable: false),
                    ProjetTypeLoi = table.Column<string>(nullable: false),
                    ProjetAnneeFiscale = table.Column<int>(nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DepenseInvestissements", x => x.Id);
                    table.ForeignKey(
                        name: "FK_DepenseInvestissements_Alineas_AlineaId",
                        column: x => x.AlineaId,
                        principalTable: "Alineas",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_DepenseInvestissements_Bailleurs_BailleurId",
                        column: x => x.BailleurId,
                        principalTable: "Bailleurs",
                        principalColumn: "Id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "FK_DepenseInvestissements_Projets_ProjetId_ProjetTypeLoi_Projet~",
                        columns: x => new { x.ProjetId, x.ProjetTypeLoi, x.ProjetAnneeFiscale },
                        principalTable: "Projets",
                        principalColumns: new[] { "Id", "TypeLoi", "AnneeFiscale" },
                        onDelete: ReferentialAction.Cascade);
                });
        }
    }
}
