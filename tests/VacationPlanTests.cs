/*
 * Tests the vacation plan app service on seeded workflow rows. There are three employees with
 * Arabic and English names, two in section 10 and one in section 20. Plan rows cover one month for
 * all three, plus an earlier month for 1001. Plans turns a section 10 search into "code name days"
 * items, and Rows dumps the whole table in key order, so each test checks a single string.
 */
using System;
using System.Collections.Generic;
using BLL.Workflow.AppServices.General;
using DAL.Workflow;
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Models;
using Models.Workflow.General;
using Workflow.Example;
using Xunit;

namespace Workflow.Tests
{
    public class VacationPlanTests : IDisposable
    {
        private readonly WorkflowContext _context = Program.CreateContext();
        private readonly VacationPlanAppService _service;

        public VacationPlanTests()
        {
            Db.Clear();
            Db.Exec(Program.WorkflowDb, "insert into Employees (EmployeeCode, EmployeeNameAr, EmployeeNameEn, SectionCode)"
                + " values (1001, 'أحمد', 'Ahmed', 10), (1002, 'سارة', 'Sara', 10), (1003, 'علي', 'Ali', 20);"
                + " insert into WF_VacationPlan (EmployeeCode, Year, Month, Days)"
                + " values (1001, 2026, 12, 5), (1002, 2026, 12, 3), (1003, 2026, 12, 4), (1001, 2026, 11, 2)");
            _service = new VacationPlanAppService(new UnitOfWork(_context), Program.CreateMapper())
            {
                LogData = new LogData { UserId = 7, UserName = "user7", EmployeeCode = 1001 }
            };
        }

        /// <summary>
        /// The current language is static, shared state. The English test changes it, and later
        /// tests expect Arabic names, so it is set back here.
        /// </summary>
        public void Dispose()
        {
            _context.Dispose();
            ApplicationContext.AppConfiguration.CurrentLanguage = Languages.Arabic;
        }

        private string Plans(int? employeeCode = null)
        {
            var search = new VacationPlanSearch { SectionCodes = new List<int> { 10 }, Year = 2026, Month = 12, EmployeeCode = employeeCode };
            return string.Join(",", _service.GetVacationPlan(search).ConvertAll(plan => $"{plan.EmployeeCode} {plan.EmployeeName} {plan.Days}"));
        }

        private static string Rows()
        {
            // concat_ws skips nulls, so rows never edited show no UpdatedBy and edited rows end
            // with the user name.
            return string.Join(",", Db.Query<string>(Program.WorkflowDb,
                "select concat_ws(' ', EmployeeCode, Year, Month, Days, UpdatedBy) from WF_VacationPlan order by EmployeeCode, Year, Month"));
        }

        /// <summary>
        /// Employee 1003 is in section 20 and the other 1001 row is for another month, so two plans
        /// come back. An employee code narrows the result to that one.
        /// </summary>
        [Fact]
        public void GetVacationPlan_ReturnsThePlansOfTheSectionsMonthAndEmployee()
        {
            Assert.Equal("1001 أحمد 5,1002 سارة 3", Plans());
            Assert.Equal("1002 سارة 3", Plans(1002));
        }

        [Fact]
        public void GetVacationPlan_NamesTheEmployeeInTheCurrentLanguage()
        {
            ApplicationContext.AppConfiguration.CurrentLanguage = Languages.English;

            Assert.Equal("1001 Ahmed 5,1002 Sara 3", Plans());
        }

        /// <summary>
        /// The existing 1001 row for the month is changed to 7, and a new 1002 row is added for the
        /// next year's month 1. Both carry user7, and rows left alone keep no UpdatedBy.
        /// </summary>
        [Fact]
        public void Edit_UpdatesOrAddsEachPlanAsTheCurrentUser()
        {
            _service.Edit(new List<VacationPlanDto>
            {
                new VacationPlanDto { EmployeeCode = 1001, Year = 2026, Month = 12, Days = 7 },
                new VacationPlanDto { EmployeeCode = 1002, Year = 2027, Month = 1, Days = 1 }
            });

            Assert.Equal("1001 2026 11 2,1001 2026 12 7 user7,1002 2026 12 3,1002 2027 1 1 user7,1003 2026 12 4", Rows());
        }

        /// <summary>
        /// An entry with EmployeeCode 0 leaves the table unchanged, and Edit does not throw.
        /// </summary>
        [Fact]
        public void Edit_SkipsEntriesWithoutAnEmployee()
        {
            _service.Edit(new List<VacationPlanDto> { new VacationPlanDto { EmployeeCode = 0, Year = 2026, Month = 12, Days = 9 } });

            Assert.Equal("1001 2026 11 2,1001 2026 12 5,1002 2026 12 3,1003 2026 12 4", Rows());
        }

        /// <summary>
        /// Employee 9999 is not seeded. Edit throws on it, and the 1001 change listed before it is
        /// also missing afterwards, so the entries are saved together or not at all.
        /// </summary>
        [Fact]
        public void Edit_ThatFailsPartWay_SavesNoneOfItsEntries()
        {
            var models = new List<VacationPlanDto>
            {
                new VacationPlanDto { EmployeeCode = 1001, Year = 2026, Month = 12, Days = 7 },
                new VacationPlanDto { EmployeeCode = 9999, Year = 2026, Month = 12, Days = 1 }
            };

            Assert.ThrowsAny<Exception>(() => _service.Edit(models));
            // The context is disposed before the read, which closes its connection, so Rows sees
            // only what was committed.
            _context.Dispose();

            Assert.Equal("1001 2026 11 2,1001 2026 12 5,1002 2026 12 3,1003 2026 12 4", Rows());
        }
    }
}
