/*
 * Runs raw SQL against the workflow and payroll MySQL databases through Dapper, opening a new
 * connection for each call. Clear empties every table the test classes seed. The assembly
 * attribute turns off parallel test runs because all test classes share these two databases, and a
 * Clear in one class would wipe rows that another class is using.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using MySqlConnector;
using Workflow.Example;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Workflow.Tests
{
    /// <summary>Sets up and reads back rows of the stand-in databases; every test starts them empty.</summary>
    internal static class Db
    {
        /// <summary>
        /// Each call gets its own connection, so calls share no session or transaction. Several
        /// statements joined by semicolons run in one call, and Clear and the seeding helpers rely
        /// on that.
        /// </summary>
        public static void Exec(string connectionString, string sql)
        {
            using (var db = new MySqlConnection(connectionString))
                db.Execute(sql);
        }

        /// <summary>
        /// ToList reads all rows before the connection is disposed, so callers can still use Single
        /// or string.Join afterwards.
        /// </summary>
        public static List<T> Query<T>(string connectionString, string sql)
        {
            using (var db = new MySqlConnection(connectionString))
                return db.Query<T>(sql).ToList();
        }

        public static void Clear()
        {
            // Both databases have an Employees table, so each batch clears its own copy.
            Exec(Program.WorkflowDb, "delete from WF_VacationPlan; delete from Employees; delete from WF_MasterRequests;"
                + " delete from WF_OverTimeRequests; delete from WF_AssignmentRequests; delete from WF_SocialCareTypes;"
                + " delete from WF_SocialCareRequest; delete from WF_BackToWorkRequest; delete from WF_ManpowerBudgetRequest;"
                + " delete from WF_ManpowerBudgetRequestDetails;");
            Exec(Program.PayrollDb, "delete from Employees; delete from EmployeesExtend; delete from ChangeHRStatus;"
                + " delete from LoansRequests; delete from EmployeesSubContracts; delete from BudgetAll; delete from BudgetHistory;");
        }
    }
}
