/*
 * Tests SyncWithPayRollRepo, which copies approved workflow requests into payroll tables, for
 * budget, back-to-work, social care and assignment requests. Each test clears both databases and
 * seeds a master request and its detail rows with the helpers below. It then runs Sync, reads
 * payroll rows back as joined strings, and checks the request's IsSynced flag. A cancelling
 * request names the request it cancels in CancelRequestNumber and is synced with mainType 1.
 */
using System;
using System.Linq;
using DAL.Workflow.Entities;
using DAL.Workflow.Repositories;
using Workflow.Example;
using Xunit;

namespace Workflow.Tests
{
    public class SyncWithPayRollTests
    {
        private static readonly string Workflow = Program.WorkflowDb;
        private static readonly string Payroll = Program.PayrollDb;

        public SyncWithPayRollTests()
        {
            Db.Clear();
        }

        /// <summary>
        /// A new context and repo are used for each call and disposed afterwards, so several syncs
        /// in one test share no tracked state.
        /// </summary>
        private static void Sync(int requestId, TypeOfWfRequest type, int mainType = 0)
        {
            using (var repo = new SyncWithPayRollRepo(Program.CreateContext()))
                repo.SyncRequestWithPayRoll(requestId, (int)type, Workflow, Payroll, mainType);
        }

        /// <summary>
        /// Every request belongs to employee 1001. Approval and canceled fill DepartmentApproval
        /// and Canceled, and cancels is a SQL literal: the code of the cancelled request, or null.
        /// </summary>
        private static void Request(int code, TypeOfWfRequest type, int approval = 1, int canceled = 0, string cancels = "null")
        {
            Db.Exec(Workflow, "insert into WF_MasterRequests (MasterRequestCode, RequestTypeCode, EmployeeCode, RequestDate, CreationDate,"
                + " DepartmentApproval, Canceled, CancelRequestNumber)"
                + $" values ({code}, {(int)type}, 1001, '2026-10-05', '2026-10-06', {approval}, {canceled}, {cancels})");
        }

        private static bool IsSynced(int code)
        {
            return Db.Query<bool>(Workflow, $"select IsSynced from WF_MasterRequests where MasterRequestCode = {code}").Single();
        }

        /// <summary>
        /// Request 10 asks, for period 1 and section 20, for 5 on position 1 and 8 on position 2.
        /// </summary>
        private static void BudgetRequest()
        {
            Request(10, TypeOfWfRequest.BudgetRequest);
            Db.Exec(Workflow, "insert into WF_ManpowerBudgetRequest values (10, 2026, 1, 20);"
                + " insert into WF_ManpowerBudgetRequestDetails (MasterRequestCode, PositionCode, Budget) values (10, 1, 5), (10, 2, 8)");
        }

        /// <summary>
        /// Payroll already has 3 on position 2 and nothing on position 1. After the sync, both
        /// positions hold the requested figures. History keeps the old 3 for position 2 only,
        /// because position 1 had no earlier figure.
        /// </summary>
        [Fact]
        public void BudgetRequest_InsertsNewPositionsAndKeepsTheOldFigureOfChangedOnes()
        {
            BudgetRequest();
            Db.Exec(Payroll, "insert into BudgetAll values (2026, 1, 20, 2, 3, null)");

            Sync(10, TypeOfWfRequest.BudgetRequest);

            Assert.Equal(new[] { "1:5", "2:8" }, Db.Query<string>(Payroll, "select concat(PositionCode, ':', Budget) from BudgetAll where PYear = 2026 and Period = 1 and SectionCode = 20 order by PositionCode"));
            Assert.Equal(new[] { "2:3" }, Db.Query<string>(Payroll, "select concat(PositionCode, ':', Budget) from BudgetHistory"));
        }

        /// <summary>
        /// The payroll rows match the state just after request 10 was synced. Cancelling 10 through
        /// request 11 deletes position 1, which has no history, and sets position 2 back to 3.
        /// </summary>
        [Fact]
        public void BudgetCancel_RestoresTheHistoryOrDeletesTheRow()
        {
            BudgetRequest();
            Request(11, TypeOfWfRequest.BudgetRequest, cancels: "10");
            Db.Exec(Payroll, "insert into BudgetAll values (2026, 1, 20, 1, 5, null), (2026, 1, 20, 2, 8, null);"
                + " insert into BudgetHistory (PYear, Period, SectionCode, PositionCode, Budget) values (2026, 1, 20, 2, 3)");

            Sync(11, TypeOfWfRequest.BudgetRequest, mainType: 1);

            Assert.Equal(new[] { "2:3" }, Db.Query<string>(Payroll, "select concat(PositionCode, ':', Budget) from BudgetAll"));
        }

        /// <summary>
        /// Syncing 10 moves position 2 from 3 to 8 and stores 3 in history. Syncing 12 moves it to
        /// 9 and stores 8. Cancelling 12 restores the latest history figure, 8. Cancelling 10
        /// afterwards restores 3 instead of taking 8 again, so each history figure is used once,
        /// and position 1 is deleted.
        /// </summary>
        [Fact]
        public void BudgetCancels_RestoreTheLatestHistoryAndUseItOnce()
        {
            BudgetRequest();
            Request(12, TypeOfWfRequest.BudgetRequest);
            Db.Exec(Workflow, "insert into WF_ManpowerBudgetRequest values (12, 2026, 1, 20);"
                + " insert into WF_ManpowerBudgetRequestDetails (MasterRequestCode, PositionCode, Budget) values (12, 2, 9)");
            Request(13, TypeOfWfRequest.BudgetRequest, cancels: "12");
            Request(11, TypeOfWfRequest.BudgetRequest, cancels: "10");
            Db.Exec(Payroll, "insert into BudgetAll values (2026, 1, 20, 2, 3, null)");
            Sync(10, TypeOfWfRequest.BudgetRequest);
            Sync(12, TypeOfWfRequest.BudgetRequest);

            Sync(13, TypeOfWfRequest.BudgetRequest, mainType: 1);
            Assert.Equal(8, Db.Query<int>(Payroll, "select Budget from BudgetAll where PositionCode = 2").Single());

            Sync(11, TypeOfWfRequest.BudgetRequest, mainType: 1);
            Assert.Equal(new[] { "2:3" }, Db.Query<string>(Payroll, "select concat(PositionCode, ':', Budget) from BudgetAll"));
        }

        /// <summary>
        /// Request 20 carries the return date, a second date string and a comment. Payroll holds
        /// employee 1001 with HR status 2 and an extension row whose TempResignationDateUse is 1.
        /// </summary>
        private static void BackToWorkRequest()
        {
            Request(20, TypeOfWfRequest.BackToWorkRequest);
            Db.Exec(Workflow, "insert into WF_BackToWorkRequest values (20, '2026-11-01', '1448-05-10', 'back from leave')");
            Db.Exec(Payroll, "insert into Employees values (1001, 2, 5, '2026-06-01');"
                + " insert into EmployeesExtend values (1001, null, 1, '2026-06-01', '1447-12-15')");
        }

        /// <summary>
        /// Expects HR status 1, resignation code 0 and a fixed resignation date. The return date
        /// becomes LastStartDate and the temporary resignation is cleared. One ChangeHRStatus row
        /// records the change from 2 to 1 with the comment and request number 20.
        /// </summary>
        [Fact]
        public void BackToWork_ReinstatesTheEmployeeLogsTheChangeAndMarksTheRequestSynced()
        {
            BackToWorkRequest();

            Sync(20, TypeOfWfRequest.BackToWorkRequest);

            Assert.Equal("1,0,2112-12-12 00:00:00", Db.Query<string>(Payroll, "select concat_ws(',', HRStatusCode, ResignationCode, ResignationDate) from Employees").Single());
            // Unlike concat_ws, concat returns null when any part is null, so ifnull turns the
            // cleared date into an empty last field.
            Assert.Equal("2026-11-01 00:00:00,0,", Db.Query<string>(Payroll, "select concat(LastStartDate, ',', TempResignationDateUse, ',', ifnull(TempResignationDate, '')) from EmployeesExtend").Single());
            Assert.Equal("1001,2,1,2026-11-01 00:00:00,back from leave,20", Db.Query<string>(Payroll, "select concat_ws(',', EmployeeCode, OldStatus, NewStatus, EffectDate, MyComment, ResignationRequestNumber) from ChangeHRStatus").Single());
            Assert.True(IsSynced(20));
        }

        [Fact]
        public void BackToWork_WhoseLogInsertFails_ReportsTheErrorAndLeavesTheEmployeeAsItWas()
        {
            BackToWorkRequest();
            // An existing ChangeHRStatus row for the same employee and effect date is what makes
            // the log insert fail here. The asserts then expect status 2, TempResignationDateUse 1
            // and IsSynced false, so the employee updates do not survive the failure.
            Db.Exec(Payroll, "insert into ChangeHRStatus (EmployeeCode, EffectDate) values (1001, '2026-11-01')");

            Assert.ThrowsAny<Exception>(() => Sync(20, TypeOfWfRequest.BackToWorkRequest));

            Assert.Equal(2, Db.Query<int>(Payroll, "select HRStatusCode from Employees").Single());
            Assert.Equal(1, Db.Query<int>(Payroll, "select TempResignationDateUse from EmployeesExtend").Single());
            Assert.False(IsSynced(20));
        }

        [Fact]
        public void SocialCare_InsertsTheEmployeesShareAsALoanAndMarksTheRequestSynced()
        {
            // Care type 1 pays 33.33 percent under band 9. The request asks for 1234.567 in 6
            // installments of installment type 2. The payroll loan table already has serial 41, so
            // the new loan is expected at 42, with the amount stored to three decimals as 411.481.
            Request(30, TypeOfWfRequest.SocialCare);
            Db.Exec(Workflow, "insert into Employees (EmployeeCode, LevelCode) values (1001, 3);"
                + " insert into WF_SocialCareTypes values (1, 33.33, 9);"
                + " insert into WF_SocialCareRequest values (30, 1, 1234.567, 6, 2, 'surgery')");
            Db.Exec(Payroll, "insert into LoansRequests (Serial) values (41)");

            Sync(30, TypeOfWfRequest.SocialCare);

            // 1234.567 x 33.33 / 100 = 411.4811811
            Assert.Equal("42,1001,411.481,6,1,9,2,surgery,30,2026-10-05 00:00:00",
                Db.Query<string>(Payroll, "select concat_ws(',', Serial, EmployeeCode, LoanAmount, NumberOfInstallments, RequestStatusCode,"
                    + " BandCode, InstallmentTypeCode, RequestReason, WebLinkSerial, RequestDate) from LoansRequests where Serial > 41").Single());
            Assert.True(IsSynced(30));
        }

        private static void AssignmentRequest(int code, int approval = 1, int canceled = 0)
        {
            Request(code, TypeOfWfRequest.AssignmentRequest, approval, canceled);
            Db.Exec(Workflow, "insert into WF_AssignmentRequests values"
                + $" ({code}, 'Site lead', '2026-01-01', '2026-06-30', 3, 1, 1, 4, 2500.5, 20, 7, 1, 9)");
        }

        /// <summary>
        /// The only existing serial, 41, belongs to employee 1002, yet the new row still gets 42.
        /// RecordAddDate takes the master CreationDate, not RequestDate, and MDT is only checked
        /// for being set.
        /// </summary>
        [Fact]
        public void Assignment_InsertsASubContractWithTheNextSerialAndMarksTheRequestSynced()
        {
            AssignmentRequest(40);
            Db.Exec(Payroll, "insert into EmployeesSubContracts (Serial, EmployeeCode) values (41, 1002)");

            Sync(40, TypeOfWfRequest.AssignmentRequest);

            Assert.Equal("42,1001,3,2026-01-01 00:00:00,2026-06-30 00:00:00,Site lead,WEB Request,2026-10-06 00:00:00,1,2500.500,20,7,9",
                Db.Query<string>(Payroll, "select concat_ws(',', Serial, EmployeeCode, SubContractCode, SubContractDate, SubContractExpireDate,"
                    + " AssignmentTitle, RecordAddBy, RecordAddDate, MDT is not null, Amount, SectionCode, CostCenter, SubContractPositionCode) from EmployeesSubContracts where Serial > 41").Single());
            Assert.True(IsSynced(40));
        }

        /// <summary>
        /// A payroll sub-contract for the same employee with the same start and end dates counts as
        /// already present. No row is inserted, and the request stays unsynced.
        /// </summary>
        [Fact]
        public void Assignment_AlreadyInPayroll_IsNotInsertedAgainAndStaysUnsynced()
        {
            AssignmentRequest(40);
            Db.Exec(Payroll, "insert into EmployeesSubContracts (Serial, EmployeeCode, SubContractDate, SubContractExpireDate)"
                + " values (1, 1001, '2026-01-01', '2026-06-30')");

            Sync(40, TypeOfWfRequest.AssignmentRequest);

            Assert.Equal(1, Db.Query<int>(Payroll, "select count(*) from EmployeesSubContracts").Single());
            Assert.False(IsSynced(40));
        }

        /// <summary>
        /// Request 40 is cancelled and 41 is not approved. Syncing 40 inserts no sub-contract, and
        /// neither request is marked synced.
        /// </summary>
        [Fact]
        public void CanceledOrUnapprovedRequests_AreLeftAlone()
        {
            AssignmentRequest(40, canceled: 1);
            AssignmentRequest(41, approval: 0);

            Sync(40, TypeOfWfRequest.AssignmentRequest);

            Assert.Equal(0, Db.Query<int>(Payroll, "select count(*) from EmployeesSubContracts").Single());
            Assert.False(IsSynced(40) || IsSynced(41));
        }
    }
}
