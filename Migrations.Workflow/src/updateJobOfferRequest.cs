/*
 * Entity Framework Core migration that adds a nullable integer column COMPENSATION_ABOVE_POVERTY
 * to dbo.JOB_OFFER_REQUEST when applied and drops it when rolled back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using DAL.Workflow.ApplicationContext;

#nullable disable

namespace Migrations.Workflow.Migrations
{
    public partial class updateJobOfferRequest : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing rows simply hold NULL, so no default value
            // is needed.
            migrationBuilder.AddColumn<int>(
                name: "COMPENSATION_ABOVE_POVERTY",
                schema: "dbo",
                table: "JOB_OFFER_REQUEST",
                type: "int",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverting drops the column, which discards any values stored in it.
            migrationBuilder.DropColumn(
                name: "COMPENSATION_ABOVE_POVERTY",
                schema: "dbo",
                table: "JOB_OFFER_REQUEST");
        }
    }
}
