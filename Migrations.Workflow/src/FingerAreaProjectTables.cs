using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using DAL.Workflow.ApplicationContext;

namespace Migrations.Workflow.Migrations
{
    [DbContext(typeof(WorkflowContext))]
    [Migration("20250422113209_FingerAreaProjectTables")]
    public partial class FingerAreaProjectTables : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // FINGER_AREA is created first because the foreign key of FINGER_AREA_PROJECT refers
            // to it.
            migrationBuilder.CreateTable(
                name: "FINGER_AREA",
                schema: "dbo",
                columns: table => new
                {
                    ID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    AREA_NAME = table.Column<string>(type: "nvarchar(150)", maxLength: 150, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_FINGER_AREA", x => x.ID);
                });

            // Links a finger area to the projects whose employees punch in it.
            migrationBuilder.CreateTable(
                name: "FINGER_AREA_PROJECT",
                schema: "dbo",
                columns: table => new
                {
                    ID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    FINGER_AREA_ID = table.Column<int>(type: "int", nullable: false),
                    PROJECT_CODE = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // No unique constraint covers FINGER_AREA_ID with PROJECT_CODE, so the same
                    // area and project can be linked more than once.
                    table.PrimaryKey("PK_FINGER_AREA_PROJECT", x => x.ID);
                    // No onDelete is given, so the database refuses to delete a FINGER_AREA row
                    // that still has project links.
                    table.ForeignKey(
                        name: "FK_FINGER_AREA_PROJECT_FINGER_AREA",
                        column: x => x.FINGER_AREA_ID,
                        principalSchema: "dbo",
                        principalTable: "FINGER_AREA",
                        principalColumn: "ID");
                });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The link table is dropped first, since its foreign key would block dropping
            // FINGER_AREA.
            migrationBuilder.DropTable(
                name: "FINGER_AREA_PROJECT",
                schema: "dbo");

            migrationBuilder.DropTable(
                name: "FINGER_AREA",
                schema: "dbo");
        }
    }
}
