/*
 * Tests the overtime request app service against rows written straight into the workflow database.
 * Each test clears the tables, adds employees 1001 and 1002, and builds the service from a unit of
 * work and a Dapper connection, logged in as user 7 with employee code 1001. OverTime writes a
 * master request together with its overtime row. Codes turns a result page into a comma list of
 * request codes, so a whole result can be checked as one string.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BLL.Workflow.AppServices.AdministrativeRequests;
using DAL.Workflow;
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Models;
using DALTATO.Dapper.OfflineMysql;
using Models.Workflow;
using Models.Workflow.AdministrativeRequests.Dto;
using SharedKernel.Workflow;
using Workflow.Example;
using Xunit;

namespace Workflow.Tests
{
    public class OverTimeRequestTests : IDisposable
    {
        private readonly WorkflowContext _context = Program.CreateContext();
        private readonly OverTimeRequestAppService _service;

        public OverTimeRequestTests()
        {
            Db.Clear();
            Db.Exec(Program.WorkflowDb, "insert into Employees (EmployeeCode, EmployeeNameAr) values (1001, 'A'), (1002, 'B')");
            _service = new OverTimeRequestAppService(new UnitOfWork(_context), new MyConnectionDapper(Program.WorkflowDb))
            {
                LogData = new LogData { UserId = 7, UserName = "user7", EmployeeCode = 1001 }
            };
        }

        public void Dispose()
        {
            _context.Dispose();
        }

        /// <summary>
        /// The values are written straight into the SQL text, so the string parameters take SQL
        /// literals such as "null" or a number. The day is padded to two digits, and IsForEmployee
        /// is always written as 0.
        /// </summary>
        private static void OverTime(int code, int day, int employee = 1001, int status = 1, string createdBy = "null",
            string stepUser = "null", int mainNotForEmployee = 0, string weekForm = "null", int approved = 1)
        {
            Db.Exec(Program.WorkflowDb, "insert into WF_MasterRequests (MasterRequestCode, RequestTypeCode, EmployeeCode, RequestStatusId,"
                + " CreatedBy, CurrentStepUserId, IsMainRequest, IsForEmployee)"
                + $" values ({code}, 5, {employee}, {status}, {createdBy}, {stepUser}, {mainNotForEmployee}, 0);"
                + $" insert into WF_OverTimeRequests values ({code}, '2026-12-{day:00}', 1.5, {weekForm}, {approved})");
        }

        private static string Codes<T>(DALTATO.ExtensionMethods.Paging.PagingResult<T> page) where T : RequestGridDto
        {
            return string.Join(",", page.DataItems.Select(row => row.MasterRequestCode));
        }

        /// <summary>
        /// The seven rows each differ in one field. Rows 2 and 3 belong to employee 1002 and were
        /// created by users 8 and 7. Rows 4 and 5 wait at a step of users 7 and 9. Row 6 has
        /// IsMainRequest set, and row 7 has status 2. A default search drops 2, 5 and 6, status 2
        /// keeps only 7, the WFUser grid adds 5 back, and a system call returns all seven. Results
        /// come newest code first.
        /// </summary>
        [Theory]
        [InlineData(null, (byte)0, false, "7,4,3,1")]
        [InlineData((byte)2, (byte)0, false, "7")]
        [InlineData(null, (byte)GridRequestUser.WFUser, false, "7,5,4,3,1")]
        [InlineData(null, (byte)0, true, "7,6,5,4,3,2,1")]
        public async Task GetFilteredList_KeepsTheRowsTheUserMaySee(byte? status, byte gridUser, bool systemCall, string expected)
        {
            OverTime(1, 1);
            OverTime(2, 2, employee: 1002, createdBy: "8");
            OverTime(3, 3, employee: 1002, createdBy: "7");
            OverTime(4, 4, employee: 1002, stepUser: "7");
            OverTime(5, 5, employee: 1002, stepUser: "9");
            OverTime(6, 6, mainNotForEmployee: 1);
            OverTime(7, 7, status: 2);

            var search = new RequestSearchDto { RequestStatus = status, GridUser = gridUser, IsSystemCall = systemCall };

            Assert.Equal(expected, Codes(await _service.GetFilteredList(search)));
        }

        [Fact]
        public async Task WeekFormList_HoldsTheUsersApprovedFreeRequestsOldestFirst()
        {
            // Expected "12,11": 13 is not approved, 14 belongs to another employee and 15 is
            // linked to week form 200. Request 12, on day 2, comes before 11, on day 5.
            OverTime(11, 5);
            OverTime(12, 2, weekForm: "100");
            OverTime(13, 3, approved: 0);
            OverTime(14, 4, employee: 1002, createdBy: "7");
            OverTime(15, 1, weekForm: "200");

            Assert.Equal("12,11", Codes(await _service.GetFilteredListToLinkWithWeekForms(100)));
        }

        [Fact]
        public async Task PagingGrid_ReturnsTheFilteredRowsOfTheGivenPage()
        {
            for (int day = 1; day <= 5; day++)
                OverTime(20 + day, day);
            OverTime(30, 3, employee: 1002);

            // Employee 1001 up to day 4 leaves requests 21 to 24, and 30 belongs to 1002. Two rows
            // per page, newest first, put 24 and 23 on page 1, so page 2 holds 22 and 21.
            var filter = new OverTimeRequestFilterParamsDto { EmployeeCode = 1001, ToDate = new DateTime(2026, 12, 4), PageNumber = 2, PageSize = 2 };

            Assert.Equal("22,21", Codes(await _service.GetPagingGridAll(filter)));
        }
    }
}
