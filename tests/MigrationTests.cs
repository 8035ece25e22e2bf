/*
 * Checks that the EF Core migrations of the workflow context apply from nothing and roll back
 * fully, by counting columns in MySQL's information_schema.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Workflow.Example;
using Xunit;

namespace Workflow.Tests
{
    public class MigrationTests
    {
        /// <summary>
        /// Counts the workflow schema's columns that match a raw SQL condition, which lets a test
        /// check a table's width or whether a column exists.
        /// </summary>
        private static int Count(string condition)
        {
            return Db.Query<int>(Program.WorkflowDb, "select count(*) from information_schema.columns"
                + $" where table_schema = 'workflow' and {condition}").Single();
        }

        [Fact]
        public void Migrations_ApplyAndRollBack()
        {
            using var context = Program.CreateContext();
            var migrator = context.GetService<IMigrator>();
            // Migrate("0") reverts every migration, so the test starts from a known point. The row
            // inserted next is already there when the migrations run, and that shows the added
            // column comes back null on existing rows.
            migrator.Migrate("0");
            Db.Exec(Program.WorkflowDb, "delete from JOB_OFFER_REQUEST; insert into JOB_OFFER_REQUEST (ID) values (1)");

            context.Database.Migrate();

            Assert.Null(Db.Query<int?>(Program.WorkflowDb, "select COMPENSATION_ABOVE_POVERTY from JOB_OFFER_REQUEST").Single());
            Assert.Equal(2, Count("table_name = 'FINGER_AREA'"));
            Assert.Equal(3, Count("table_name = 'FINGER_AREA_PROJECT'"));

            // Rolling back has to remove both the added column and both FINGER_AREA tables.
            migrator.Migrate("0");

            Assert.Equal(0, Count("column_name = 'COMPENSATION_ABOVE_POVERTY'"));
            Assert.Equal(0, Count("table_name like 'FINGER_AREA%'"));
        }
    }
}
