/*
 * Runs the workflow services once from the command line against a MySQL-compatible database. It
 * builds the EF context and brings the schema up to date. It then prints one section's vacation
 * plans for a month and that month's overtime requests, and sends one request to payroll. The
 * vacation and overtime services share one unit of work, while the payroll sync is given a context
 * of its own.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using BLL.Workflow;
using BLL.Workflow.AppServices.AdministrativeRequests;
using BLL.Workflow.AppServices.General;
using DAL.Workflow;
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Models;
using DAL.Workflow.Repositories;
using DALTATO.Dapper.OfflineMysql;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Models.Workflow.AdministrativeRequests.Dto;
using Models.Workflow.General;
using Pomelo.EntityFrameworkCore.MySql.Infrastructure;

namespace Workflow.Example
{
    /// <summary>
    /// Plays the web host on the MariaDB stand-in: configures the context, applies the migrations,
    /// creates the services and calls them. Arguments: section year month requestId requestType
    /// mainType, by default 10 2026 12 2 1 0 (the sample rows of workflow.sql).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each string comes from its environment variable when that is set and from the local
        /// default otherwise; both are read once, when the class is first used.
        /// </summary>
        public static readonly string WorkflowDb = Environment.GetEnvironmentVariable("WORKFLOW_DB")
                                                   ?? "Server=127.0.0.1;Database=workflow;User ID=hr;Password=hr";
        public static readonly string PayrollDb = Environment.GetEnvironmentVariable("PAYROLL_DB")
                                                  ?? "Server=127.0.0.1;Database=payroll;User ID=hr;Password=hr";

        public static WorkflowContext CreateContext()
        {
            // AutoDetect connects to learn the server version, so building the options already
            // needs the database to be reachable. Migrations are looked up in Migrations.Workflow,
            // and schema names in the model are dropped.
            var options = new DbContextOptionsBuilder<WorkflowContext>()
                .UseMySql(WorkflowDb, ServerVersion.AutoDetect(WorkflowDb), mySql => mySql
                    .MigrationsAssembly("Migrations.Workflow")
                    .SchemaBehavior(MySqlSchemaBehavior.Ignore))
                // The migrations part carries no model snapshot to compare the model with.
                .ConfigureWarnings(warnings => warnings.Ignore(RelationalEventId.PendingModelChangesWarning))
                .Options;
            return new WorkflowContext(options);
        }

        public static IMapper CreateMapper()
        {
            return new MapperConfiguration(cfg => cfg.AddProfile<WorkflowProfile>()).CreateMapper();
        }

        public static async Task Main(string[] args)
        {
            // Only exactly six arguments are parsed, each as an int, and a non-number throws
            // FormatException. Any other count, such as three, falls back to the defaults.
            int[] values = args.Length == 6 ? Array.ConvertAll(args, int.Parse) : new[] { 10, 2026, 12, 2, 1, 0 };
            var user = new LogData { UserId = 1, UserName = "example", EmployeeCode = 1001 };
            using var context = CreateContext();
            // Creates the database if it is missing and applies any migrations it lacks before the
            // services touch its tables.
            context.Database.Migrate();
            // Both services below use this unit of work, so they share one context and its tracked
            // entities.
            var unitOfWork = new UnitOfWork(context);

            var vacationPlans = new VacationPlanAppService(unitOfWork, CreateMapper()) { LogData = user };
            var search = new VacationPlanSearch { SectionCodes = new List<int> { values[0] }, Year = values[1], Month = values[2] };
            foreach (var plan in vacationPlans.GetVacationPlan(search))
                Console.WriteLine($"vacation plan {plan.Year}-{plan.Month}: {plan.EmployeeCode} {plan.EmployeeName}, {plan.Days} days");

            var overTime = new OverTimeRequestAppService(unitOfWork, new MyConnectionDapper(WorkflowDb)) { LogData = user };
            var monthStart = new DateTime(values[1], values[2], 1);
            // ToDate is the month's last day: 2026-12-01 plus one month less one day gives
            // 2026-12-31.
            var filter = new OverTimeRequestFilterParamsDto { FromDate = monthStart, ToDate = monthStart.AddMonths(1).AddDays(-1) };
            foreach (var row in (await overTime.GetPagingGridAll(filter)).DataItems)
                Console.WriteLine($"overtime request {row.MasterRequestCode}: {row.EmployeeCode} {row.EmployeeName}, {row.OverTimeDate:yyyy-MM-dd}, {row.Hours} h");

            // The sync works on a second context, not the unit of work's, and the using block
            // disposes it when the call returns or throws.
            using (var sync = new SyncWithPayRollRepo(CreateContext()))
                sync.SyncRequestWithPayRoll(values[3], values[4], WorkflowDb, PayrollDb, values[5]);
            Console.WriteLine($"payroll sync of request {values[3]} (type {values[4]}, mainType {values[5]}) sent");
        }
    }
}
