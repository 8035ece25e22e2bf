/*
 * Copies approved workflow requests into a separate payroll database and records which ones have
 * been copied. SyncRequestWithPayRoll picks a handler by request type. The assignment, social care
 * and back-to-work handlers each read every approved, unsynced, uncanceled request of their type
 * from the workflow database. They write each request to payroll inside its own TransactionScope
 * and then set IsSynced on the workflow master row. The budget handlers work only on the request
 * whose code is passed in: they insert or update BudgetAll rows and keep earlier figures in
 * BudgetHistory so that a cancel can restore them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using DAL.Workflow.ApplicationContext;
using DALTATO.Dapper;
using DAL.Workflow.Entities.RecruitRequests;
using System.Transactions;
using DAL.Workflow.Models;
using Dapper;
using DAL.Workflow.IRepositories;
using DAL.Workflow.Entities;
using Microsoft.EntityFrameworkCore;
namespace DAL.Workflow.Repositories
{
    /// <summary>
    /// Owns the injected WorkflowContext and disposes it. The sync methods do not use the context:
    /// they run raw SQL through the workflow and payroll connection strings passed to each call.
    /// </summary>
    public class SyncWithPayRollRepo : ISyncWithPayRollRepo
    {
        private WorkflowContext _context;
        /// <summary>
        /// Takes ownership of the context, which is disposed together with this repository.
        /// </summary>
        public SyncWithPayRollRepo(WorkflowContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Standard dispose pattern: the release work is in Dispose(bool), and SuppressFinalize
        /// tells the runtime not to run a finalizer for this object once it has been disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the context only when called with disposing true. A derived class that
        /// overrides this should call the base method so the context is still disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            if (_context == null)
                return;

            _context.Dispose();
            // Nulling the field makes a repeated Dispose call return at the null check above.
            _context = null;
        }

        /// <summary>
        /// Dispatches on requestType to one handler, and a type that matches no branch does
        /// nothing. The budget handlers act on requestId alone. The other handlers select every
        /// pending request of their type, so one call may sync several requests.
        /// </summary>
        public void SyncRequestWithPayRoll(int requestId, int requestType,string connectionString, string payrollConnectionString, int mainType)
        {
            try
            {
                if (requestType == (int)TypeOfWfRequest.BudgetRequest)
                {
                    // mainType 0 applies the budget figures. Any other value treats requestId as a
                    // cancel request whose CancelRequestNumber points at the original budget
                    // request.
                    if (mainType == 0)
                    {
                        SaveBudgetRequest(requestId, connectionString, payrollConnectionString);
                    }
                    else
                    {
                        CancelBudgetRequest(requestId, connectionString, payrollConnectionString);
                    }
                }
                else if (requestType == (int)TypeOfWfRequest.BackToWorkRequest)
                {
                    SaveBackToWorkRequest(requestId, connectionString, payrollConnectionString);
                }
                else if (requestType == (int)TypeOfWfRequest.SocialCare)
                {
                    SaveSocialCareRequest(requestId , connectionString, payrollConnectionString);
                }
                else if (requestType == (int)TypeOfWfRequest.AssignmentRequest)
                {
                    SaveAssignmentRequest(requestId, connectionString, payrollConnectionString);
                }
            }
            catch (Exception)
            {
                // throw; rethrows the original exception with its stack trace intact, so the
                // caller sees exactly what the handler raised.
                throw;
            }
        }


        /// <summary>
        /// Selects the same pending rows as SaveAssignmentRequest, filtered on the assignment
        /// request type. It writes them to dbo.EmployeesSubContracts with the duplicate guard,
        /// serial rule and commit rule described there.
        /// </summary>
        void SaveTransferRequest(int requestId, string connectionString, string payrollConnectionString)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" SELECT WF_AssignmentRequests.MasterRequestCode,EmployeeCode,WF_AssignmentRequests.Notes,ContractStartDate ");
            sql.AppendLine(" ,ContractEndDate,SubContractCode,CurrencyCode,SalaryPayWayCode,BandCode,Amount,SectionCode,CostCenter ");
            sql.AppendLine(" ,ProjectCode,PositionCode,WF_MasterRequests.CreationDate,GETDATE() MDT ");
                sql.AppendLine(" FROM dbo.WF_MasterRequests  ");
                sql.AppendLine("  inner join WF_AssignmentRequests on WF_AssignmentRequests.MasterRequestCode=WF_MasterRequests.MasterRequestCode ");
                sql.AppendLine("  where  DepartmentApproval=1  and WF_MasterRequests.IsSynced=0 and  (Canceled is null or Canceled=0)");
                sql.AppendLine($"  and CancelRequestNumber is null and WF_MasterRequests.RequestTypeCode={(int)TypeOfWfRequest.AssignmentRequest} ");

            var allRequestList = DapperDataLayer.Query<AssignmentRequestModel>(connectionString, sql.ToString()).ToList();
            if (allRequestList.Count == 0)
                return;
            foreach (var request in allRequestList)
            {
                int res = 0;
                using (var transScope = new TransactionScope(TransactionScopeOption.Required))
                {
                    using (IDbConnection db = new SqlConnection(payrollConnectionString))
                    {
                        string sqlCheck = " SELECT  Serial from dbo.EmployeesSubContracts where [EmployeeCode]=@EmployeeCode and SubContractDate=@ContractStartDate and SubContractExpireDate =@ContractEndDate ";
                        if (db.Query<int>(sqlCheck, new { request.EmployeeCode, request.ContractStartDate, request.ContractEndDate }).Count() == 0)
                        {
                            int serial = db.Query<int>("SELECT  isnull(max(Serial),0) from dbo.EmployeesSubContracts ").FirstOrDefault() + 1;

                            StringBuilder sqlInsert = new StringBuilder();

                            sqlInsert.AppendLine(" INSERT INTO dbo.EmployeesSubContracts  (Serial,EmployeeCode ,SubContractCode,SubContractDate,SubContractExpireDate ");
                            sqlInsert.AppendLine("  ,AssignmentTitle,RecordAddBy,RecordAddDate,MDT,BandCode,CurrencyCode,SalaryPayWayCode");
                            sqlInsert.AppendLine(" ,Amount,SectionCode,CostCenter,Closed,SubContractPositionCode )  ");
                            sqlInsert.AppendLine($" VALUES({serial},@EmployeeCode,@SubContractCode,@ContractStartDate,@ContractEndDate");
                            sqlInsert.AppendLine(" ,@Notes,'WEB Request',@CreationDate,@MDT,@BandCode,@CurrencyCode,@SalaryPayWayCode");
                            sqlInsert.AppendLine("  ,@Amount,@SectionCode,@CostCenter,0,@PositionCode) ");
                            res = db.Execute(sqlInsert.ToString(), request);
                        }
                    
                    }
                    if (res != 0)
                    {
                        transScope.Complete();
                    }
                    else
                    {
                        continue;
                    }
                }

                UpdateMasterRequestIsSync(connectionString, request.MasterRequestCode);
            }
        }
        /// <summary>
        /// Copies each pending assignment request into dbo.EmployeesSubContracts on payroll, with
        /// one transaction per request, and then marks it synced in the workflow database. A
        /// request is pending when it has department approval, IsSynced is 0, it is not canceled
        /// and it carries no CancelRequestNumber.
        /// </summary>
        void SaveAssignmentRequest(int requestId, string connectionString, string payrollConnectionString)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" SELECT WF_AssignmentRequests.MasterRequestCode,EmployeeCode,WF_AssignmentRequests.Notes,ContractStartDate ");
            sql.AppendLine(" ,ContractEndDate,SubContractCode,CurrencyCode,SalaryPayWayCode,BandCode,Amount,SectionCode,CostCenter ");
            // MDT is the workflow server's clock at the moment the list is read, not the time of
            // the payroll insert.
            sql.AppendLine(" ,ProjectCode,PositionCode,WF_MasterRequests.CreationDate,GETDATE() MDT ");
            sql.AppendLine(" FROM dbo.WF_MasterRequests  ");
            sql.AppendLine("  inner join WF_AssignmentRequests on WF_AssignmentRequests.MasterRequestCode=WF_MasterRequests.MasterRequestCode ");
            // A null Canceled counts as not canceled.
            sql.AppendLine("  where  DepartmentApproval=1  and WF_MasterRequests.IsSynced=0 and  (Canceled is null or Canceled=0)");
            sql.AppendLine($"  and CancelRequestNumber is null and WF_MasterRequests.RequestTypeCode={(int)TypeOfWfRequest.AssignmentRequest} ");

            // The whole list is materialised before any payroll write, so requests approved while
            // the loop runs wait for the next call.
            var allRequestList = DapperDataLayer.Query<AssignmentRequestModel>(connectionString, sql.ToString()).ToList();
            if (allRequestList.Count == 0)
                return;
            // Each request is handled on its own. An exception on one request stops the loop, but
            // requests already handled stay committed and marked synced.
            foreach (var request in allRequestList)
            {
                int res = 0;
                // Required joins the caller's ambient transaction if one exists and otherwise
                // starts a new one. The payroll connection opened inside enlists in it, so the
                // duplicate check, the serial read and the insert commit or roll back together.
                using (var transScope = new TransactionScope(TransactionScopeOption.Required))
                {
                    using (IDbConnection db = new SqlConnection(payrollConnectionString))
                    {
                        // Duplicate guard: a sub-contract for the same employee with the same
                        // start and end dates counts as already present.
                        string sqlCheck = " SELECT  Serial from dbo.EmployeesSubContracts where [EmployeeCode]=@EmployeeCode and SubContractDate=@ContractStartDate and SubContractExpireDate =@ContractEndDate ";
                        if (db.Query<int>(sqlCheck, new { request.EmployeeCode, request.ContractStartDate, request.ContractEndDate }).Count() == 0)
                        {
                            // The next serial is max+1 over the whole table. For example, a max of
                            // 41 gives 42, and an empty table gives 0+1 = 1. It is read in the
                            // same transaction as the insert.
                            int serial = db.Query<int>("SELECT  isnull(max(Serial),0) from dbo.EmployeesSubContracts ").FirstOrDefault() + 1;

                            StringBuilder sqlInsert = new StringBuilder();

                            sqlInsert.AppendLine(" INSERT INTO dbo.EmployeesSubContracts  (Serial,EmployeeCode ,SubContractCode,SubContractDate,SubContractExpireDate ");
                            sqlInsert.AppendLine("  ,AssignmentTitle,RecordAddBy,RecordAddDate,MDT,BandCode,CurrencyCode,SalaryPayWayCode");
                            sqlInsert.AppendLine(" ,Amount,SectionCode,CostCenter,Closed,SubContractPositionCode )  ");
                            // The serial is inlined as an integer, and all other values bind by
                            // name from the AssignmentRequestModel properties. @Notes fills
                            // AssignmentTitle, @CreationDate fills RecordAddDate, and Closed is
                            // fixed at 0.
                            sqlInsert.AppendLine($" VALUES({serial},@EmployeeCode,@SubContractCode,@ContractStartDate,@ContractEndDate");
                            sqlInsert.AppendLine(" ,@Notes,'WEB Request',@CreationDate,@MDT,@BandCode,@CurrencyCode,@SalaryPayWayCode");
                            sqlInsert.AppendLine("  ,@Amount,@SectionCode,@CostCenter,0,@PositionCode) ");
                            // res holds the number of rows affected, which is 1 for a successful
                            // insert.
                            res = db.Execute(sqlInsert.ToString(), request);
                        }
                    
                    }
                    // The scope is completed only when a row was written. If the duplicate guard
                    // skipped the insert, res stays 0, the scope is disposed without a commit, and
                    // continue skips the IsSynced update. That request stays pending and is read
                    // again on the next call.
                    if (res != 0)
                    {
                        transScope.Complete();
                    }
                    else
                    {
                        continue;
                    }
                }

                // Runs after the scope has been disposed and on the workflow database, so it is
                // not part of the payroll transaction. If it throws, the sub-contract stays
                // written and the request remains unsynced.
                UpdateMasterRequestIsSync(connectionString, request.MasterRequestCode);
            }
        }

        /// <summary>
        /// Turns each pending social care request into a row in dbo.LoansRequests on payroll. It
        /// uses the same per-request transaction, duplicate guard and IsSynced step as the
        /// assignment path.
        /// </summary>
        void SaveSocialCareRequest(int requestId, string connectionString, string payrollConnectionString)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" SELECT WF_SocialCareRequest.MasterRequestCode,WF_MasterRequests.EmployeeCode,LoanInstallments as  NumberOfInstallments");
            // LoanAmount is the employee's share of the cost. For example, a Cost of 5000 with
            // EmployeePercentage 30 gives 5000*30/100 = 1500.
            sql.AppendLine(" ,(Cost*EmployeePercentage/100) LoanAmount,RequestDate,RequestDateHijri,WF_MasterRequests.CreationDate");
            sql.AppendLine(" , TrackCode,Notes RequestReason,BandCode LoanBandCode,CalculateNumber,WF_SocialCareRequest.[SocialCareTypeCode],Employees.LevelCode");
            sql.AppendLine(" FROM dbo.WF_MasterRequests inner join WF_SocialCareRequest  ");
            sql.AppendLine(" on WF_SocialCareRequest.MasterRequestCode=WF_MasterRequests.MasterRequestCode");
            sql.AppendLine(" inner join WF_SocialCareTypes on WF_SocialCareTypes.SocialCareTypeCode=WF_SocialCareRequest.SocialCareTypeCode");
            // The inner join with Employees supplies LevelCode, so a request whose employee has no
            // Employees row is not returned at all.
            sql.AppendLine(" inner join Employees on WF_MasterRequests.EmployeeCode=Employees.EmployeeCode  ");
            sql.AppendLine("  where  DepartmentApproval=1  and WF_MasterRequests.IsSynced=0 and  (Canceled is null or Canceled=0)");
            sql.AppendLine($"  and CancelRequestNumber is null and WF_MasterRequests.RequestTypeCode={(int)TypeOfWfRequest.SocialCare} ");

            var allSocialCareRequestList = DapperDataLayer.Query<SocialCareRequestModel>(connectionString, sql.ToString()).ToList();
            if (allSocialCareRequestList.Count == 0)
                return;
            // Maps each row to the payroll loan shape. Status starts as Open, WebLinkSerial keeps
            // the workflow MasterRequestCode, RecordAddDate takes the request date and
            // RecordChangeDate takes the creation date.
            var allRequestList = allSocialCareRequestList.Select(s =>
             new LoanRequestModel
             {
                 EmployeeCode = s.EmployeeCode,
                 RequestDate = s.RequestDate,
                 TrackCode = s.TrackCode,
                 RequestStatusCode = (int)RequestStatuses.Open,
                 RequestDateHijri = s.RequestDateHijri,
                 LoanAmount = s.LoanAmount,
                 NumberOfInstallments = s.NumberOfInstallments,
                 RecordChangeDate = s.CreationDate,
                 RecordAddDate = s.RequestDate,
                 RequestReason = s.RequestReason,
                 WebLinkSerial = s.MasterRequestCode,
                 BandCode = s.LoanBandCode,
                 CalculateNumber = s.CalculateNumber,
                 SocialCareTypeCode = s.SocialCareTypeCode,
                 LevelCode = (int)s.LevelCode
             }).ToList();
            foreach (var request in allRequestList)
            {
                int res = 0;
                using (var transScope = new TransactionScope(TransactionScopeOption.Required))
                {
                    using (IDbConnection db = new SqlConnection(payrollConnectionString))
                    {
                        // Duplicate guard: a loan of installment type 2 for the same employee and
                        // request date counts as already present. Two social care requests by one
                        // employee on the same date therefore yield one loan row, and the second
                        // request is left pending.
                        string sqlCheck = "SELECT  Serial from dbo.LoansRequests where EmployeeCode=@EmployeeCode and RequestDate=@RequestDate and InstallmentTypeCode=2";
                        if (db.Query<int>(sqlCheck, new { request.EmployeeCode, request.RequestDate }).Count() == 0)
                        {
                            // Rounded to three decimals before the insert, so 1234.56789 becomes
                            // 1234.568, and a null amount becomes 0.
                            request.LoanAmount = Math.Round(request.LoanAmount.GetValueOrDefault(), 3);
                            int serial = db.Query<int>("SELECT  isnull(Max(Serial),0) from dbo.LoansRequests ").FirstOrDefault();
                            // The serial is max+1 and is stored on the model because the insert
                            // binds @Serial from the model.
                            request.Serial = serial + 1;
                            StringBuilder sqlInsert = new StringBuilder();
                            sqlInsert.AppendLine(" INSERT INTO dbo.LoansRequests  (Serial,EmployeeCode,RequestDate,RequestDateHijri,RequestReason ");
                            sqlInsert.AppendLine(" ,LoanAmount,NumberOfInstallments,RequestStatusCode,StepNumber,TrackCode,RecordAddBy,RecordAddDate,RecordLastChangeBy");
                            sqlInsert.AppendLine(" ,RecordChangeDate,InstallmentLinkSerial,WebLinkSerial,MDT,BandCode,CalculateNumber,InstallmentTypeCode)  ");
                            sqlInsert.AppendLine(" VALUES(@Serial,@EmployeeCode,@RequestDate,@RequestDateHijri,@RequestReason,@LoanAmount,");
                            sqlInsert.AppendLine(" @NumberOfInstallments,@RequestStatusCode,@StepNumber,@TrackCode,@RecordAddBy,@RecordAddDate,");
                            // InstallmentLinkSerial is fixed at 0, and InstallmentTypeCode at 2,
                            // which is the value the duplicate guard checks for.
                            sqlInsert.AppendLine("  @RecordLastChangeBy,@RecordChangeDate,0,@WebLinkSerial,@MDT,@BandCode,@CalculateNumber,2) ");
                            res = db.Execute(sqlInsert.ToString(), request);
                        }
                    
                    }
                    // Same commit rule as the assignment path: when nothing was inserted there is
                    // no commit and no IsSynced update.
                    if (res != 0)
                    {
                        transScope.Complete();
                    }
                    else
                    {
                        continue;
                    }
                }

                // WebLinkSerial was set from MasterRequestCode in the mapping above, so this marks
                // the originating workflow request.
                UpdateMasterRequestIsSync(connectionString, request.WebLinkSerial.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Sets IsSynced = 1 on one workflow master row. The code is an int, so it is inlined into
        /// the SQL text. Callers run this after each request's scope has ended.
        /// </summary>
        static void UpdateMasterRequestIsSync(string connectionString, int masterRequestCode)
        {
            DapperDataLayer.Execute(connectionString, $"update  WF_MasterRequests set  IsSynced =1 where   MasterRequestCode={masterRequestCode}");
        }

        /// <summary>
        /// Opens a new payroll connection for each statement and closes it afterwards. It creates
        /// no transaction, so each budget statement commits on its own unless the caller has set up
        /// an ambient transaction.
        /// </summary>
        static void ExecuteOnPayroll(string payrollConnectionString, string sql, object parameters)
        {
            using (IDbConnection db = new SqlConnection(payrollConnectionString))
            {
                db.Execute(sql, parameters);
            }
        }

        /// <summary>
        /// Applies each pending back-to-work request to payroll. It updates the employee's status
        /// fields, resets the extended record and logs the status change, with one transaction per
        /// request, and then marks the request synced.
        /// </summary>
        void SaveBackToWorkRequest(int requestId, string connectionString, string payrollConnectionString)
        {

            StringBuilder sql = new StringBuilder();
            sql.AppendLine(" SELECT WF_BackToWorkRequest.MasterRequestCode,EmployeeCode,BackToWorkDate ");
            sql.AppendLine(" ,BackToWorkDateHijri,Notes,CreationDate");
            sql.AppendLine(" FROM dbo.WF_MasterRequests inner join WF_BackToWorkRequest  ");
            sql.AppendLine(" on WF_BackToWorkRequest.MasterRequestCode=WF_MasterRequests.MasterRequestCode");
            sql.AppendLine("  where  DepartmentApproval=1  and WF_MasterRequests.IsSynced=0 and  (Canceled is null or Canceled=0)");
            sql.AppendLine($"  and CancelRequestNumber is null and WF_MasterRequests.RequestTypeCode={(int)TypeOfWfRequest.BackToWorkRequest} ");

            var allBackToWorkRequestList = DapperDataLayer.Query<BackToWorkRequestModel>(connectionString, sql.ToString()).ToList();
            if (allBackToWorkRequestList.Count == 0)
                return;
            foreach (var request in allBackToWorkRequestList)
            {
                int res = 0;
                // Both updates and the insert share this scope, so if the insert fails the
                // employee updates are rolled back as well.
                using (var transScope = new TransactionScope(TransactionScopeOption.Required))
                {
                    using (IDbConnection db = new SqlConnection(payrollConnectionString))
                    {
                        StringBuilder sqlEmployee = new StringBuilder();
                        // Sets the employee's HRStatusCode to 1 and ResignationCode to 0, and
                        // overwrites ResignationDate with a fixed value.
                        sqlEmployee.AppendLine("update  Employees set  HRStatusCode =1,ResignationCode=0,ResignationDate='2112-12-12' ");
                        sqlEmployee.AppendLine("where   EmployeeCode=@EmployeeCode");
                        // An update that matches no employee affects 0 rows but does not stop the
                        // steps that follow.
                        db.Execute(sqlEmployee.ToString(), new { request.EmployeeCode });

                        StringBuilder sqlEmployeeExtend = new StringBuilder();
                        // EmployeesExtend is matched on EmployeeExtendCode against the employee
                        // code. LastStartDate becomes the back-to-work date and the temporary
                        // resignation fields are cleared.
                        sqlEmployeeExtend.AppendLine(" update  EmployeesExtend set  LastStartDate=@BackToWorkDate,TempResignationDateUse = 0, ");
                        sqlEmployeeExtend.AppendLine(" TempResignationDate = NULL,TempResignationDateHijri = NULL");
                        sqlEmployeeExtend.AppendLine(" where   EmployeeExtendCode=@EmployeeCode");

                        db.Execute(sqlEmployeeExtend.ToString(), new { request.BackToWorkDate, request.EmployeeCode });

                        StringBuilder sqlInsert = new StringBuilder();
                        // Logs the change from status 2 to status 1. ResignationRequestNumber
                        // holds the workflow MasterRequestCode, RecordAddDate holds the request's
                        // creation date, and MDT uses the payroll server clock.
                        sqlInsert.AppendLine(" insert into   ChangeHRStatus (EmployeeCode ,NewStatus,EffectDate,EffectDateHijri,MyComment");
                        sqlInsert.AppendLine(" ,RecordAddBy,RecordAddDate,ResignationRequestNumber,MDT,OldStatus ) ");
                        sqlInsert.AppendLine(" values (@EmployeeCode,1,@BackToWorkDate,@BackToWorkDateHijri,@Notes,'WEB Request',@CreationDate");
                        sqlInsert.AppendLine(" ,@MasterRequestCode,GETDATE(),2  )");
                        // There is no duplicate guard on this path, so res reflects only this
                        // insert and is 1 when it succeeds.
                        res = db.Execute(sqlInsert.ToString(), request);
                    }
                    if (res != 0)
                    {
                        transScope.Complete();
                    }
                    else
                    {
                        continue;
                    }
                }

                // Marked synced only after the payroll changes have committed.
                UpdateMasterRequestIsSync(connectionString, request.MasterRequestCode);
            }
        }

        /// <summary>
        /// Applies one budget request. For each detail line, the payroll BudgetAll row keyed by
        /// year, period, section and position is either created, or its current figure is saved to
        /// BudgetHistory and then replaced. Statements run one at a time through ExecuteOnPayroll,
        /// and IsSynced is not set here.
        /// </summary>
        void SaveBudgetRequest(int requestId, string connectionString, string payrollConnectionString) {
            // The header supplies year, period and section for every detail line, and the detail
            // lines supply position and budget.
            var Request = DapperDataLayer.Query<WF_ManpowerBudgetRequest>(connectionString, $"Select * from [WF_ManpowerBudgetRequest]  where [MasterRequestCode] ={requestId} ").FirstOrDefault();

            var RequestDetails = DapperDataLayer.Query<WF_ManpowerBudgetRequestDetails>(connectionString, $"Select * from [WF_ManpowerBudgetRequestDetails]  where [MasterRequestCode] ={requestId} ").ToList();
            foreach(var item in RequestDetails)
            {
                // The count query uses only the four key values, while the insert and update also
                // bind Budget.
                var parameters = new Dictionary<string, object>
                {
                    { "PYear", Request.PYear },
                    { "Period", Request.Period },
                    { "SectionCode", Request.SectionCode },
                    { "PositionCode", item.PositionCode },
                    { "Budget", item.Budget }
                };
                var BudgetCount = DapperDataLayer.Query<int>(payrollConnectionString, "Select count(*) from [BudgetAll]  where [PYear] =@PYear and [Period]=@Period and [SectionCode]=@SectionCode and [PositionCode]=@PositionCode", parameters).FirstOrDefault();
                // No row exists for this key yet, so the new figure is inserted as it is.
                if (BudgetCount == 0)
                {
                    StringBuilder sqlInsert = new StringBuilder();
                    sqlInsert = sqlInsert.AppendLine("INSERT INTO [dbo].[BudgetAll]  ([PYear] ,[Period] ,[SectionCode],[PositionCode],[Budget],[MDT])");
                    sqlInsert = sqlInsert.AppendLine(" VALUES (@PYear,@Period,@SectionCode,@PositionCode,@Budget ,GETDATE())");
                    ExecuteOnPayroll(payrollConnectionString, sqlInsert.ToString(), parameters);
                }
                else
                {
                    // For an existing row, the current figure is copied into BudgetHistory first
                    // and only then overwritten, so the history keeps the value being replaced.
                    // For example, if BudgetAll holds 10 and the request asks for 12, history gets
                    // a row with 10 and BudgetAll then holds 12. CancelBudgetRequest relies on
                    // this history row.
                    StringBuilder sqlInsertHis = new StringBuilder();
                    sqlInsertHis = sqlInsertHis.AppendLine("INSERT INTO [dbo].[BudgetHistory]  ([PYear] ,[Period] ,[SectionCode],[PositionCode],[Budget],[MDT])");
                    sqlInsertHis = sqlInsertHis.AppendLine(" SELECT [PYear] ,[Period] ,[SectionCode],[PositionCode],[Budget],GETDATE() FROM BudgetAll");
                    sqlInsertHis = sqlInsertHis.AppendLine(" where BudgetAll.[PYear] =@PYear and BudgetAll.[Period]=@Period and BudgetAll.[SectionCode]=@SectionCode and BudgetAll.[PositionCode]=@PositionCode ");
                    ExecuteOnPayroll(payrollConnectionString, sqlInsertHis.ToString(), parameters);

                    StringBuilder sqlUpdate = new StringBuilder();
                    sqlUpdate = sqlUpdate.AppendLine("UPDATE [dbo].[BudgetAll] SET ");
                    sqlUpdate = sqlUpdate.AppendLine(" [Budget]=@Budget");
                    sqlUpdate = sqlUpdate.AppendLine(" ,[MDT]= GETDATE()");
                    sqlUpdate = sqlUpdate.AppendLine(" where [PYear] =@PYear and [Period]=@Period and [SectionCode]=@SectionCode and [PositionCode]=@PositionCode ");
                    ExecuteOnPayroll(payrollConnectionString, sqlUpdate.ToString(), parameters);

                }

            }
        }
        void CancelBudgetRequest(int requestId, string connectionString, string payrollConnectionString)
        {
            // Undoes a budget request. The request passed in is the cancel request, and its
            // CancelRequestNumber names the original budget request, whose header and details give
            // the keys to restore.
            var MasterRequest = DapperDataLayer.Query<WfMasterRequest>(connectionString, $"Select * from [WF_MasterRequests]  where [MasterRequestCode] ={requestId} ").FirstOrDefault();
            var Request = DapperDataLayer.Query<WF_ManpowerBudgetRequest>(connectionString, $"Select * from [WF_ManpowerBudgetRequest]  where [MasterRequestCode] ={MasterRequest.CancelRequestNumber} ").FirstOrDefault();

            var RequestDetails = DapperDataLayer.Query<WF_ManpowerBudgetRequestDetails>(connectionString, $"Select * from [WF_ManpowerBudgetRequestDetails]  where [MasterRequestCode] ={MasterRequest.CancelRequestNumber} ").ToList();
            foreach (var item in RequestDetails)
            {
                // No Budget entry is added yet; one is added below only when a history value is
                // restored.
                var parameters = new Dictionary<string, object>
                {
                    { "PYear", Request.PYear },
                    { "Period", Request.Period },
                    { "SectionCode", Request.SectionCode },
                    { "PositionCode", item.PositionCode }
                };
                var HistoryCount = DapperDataLayer.Query<int>(payrollConnectionString, "Select count(*) from [BudgetHistory]  where [PYear] =@PYear and [Period]=@Period and [SectionCode]=@SectionCode and [PositionCode]=@PositionCode", parameters).FirstOrDefault();
                // With no history for the key, the BudgetAll row is taken as one the original
                // request created, and it is deleted.
                if (HistoryCount == 0)
                {
                    StringBuilder sqlDelete = new StringBuilder();
                    sqlDelete = sqlDelete.AppendLine(" delete [dbo].[BudgetAll]  ");
                    sqlDelete = sqlDelete.AppendLine(" where [PYear] =@PYear and [Period]=@Period and [SectionCode]=@SectionCode and [PositionCode]=@PositionCode");
                    ExecuteOnPayroll(payrollConnectionString, sqlDelete.ToString(), parameters);
                }
                else
                {
                    // The budget is read as an int from the latest history row, written back as the
                    // current figure, and that history row is then removed.
                    var BudgetHistory = DapperDataLayer.Query<int>(payrollConnectionString, "Select Budget from [BudgetHistory]  where [PYear] =@PYear and [Period]=@Period and [SectionCode]=@SectionCode and [PositionCode]=@PositionCode order by [MDT] desc", parameters).FirstOrDefault();
                    // Added here so the update below can bind @Budget.
                    parameters.Add("Budget", BudgetHistory);
                    StringBuilder sqlUpdate = new StringBuilder();
                    sqlUpdate = sqlUpdate.AppendLine("UPDATE [dbo].[BudgetAll] SET ");
                    sqlUpdate = sqlUpdate.AppendLine(" [Budget]=@Budget");
                    sqlUpdate = sqlUpdate.AppendLine(" ,[MDT]= GETDATE()");
                    sqlUpdate = sqlUpdate.AppendLine(" where [PYear] =@PYear and [Period]=@Period and [SectionCode]=@SectionCode and [PositionCode]=@PositionCode ");
                    ExecuteOnPayroll(payrollConnectionString, sqlUpdate.ToString(), parameters);
                    // Removes only the newest history row for the key, which is the one whose
                    // budget was just restored. For example, with history 10 and BudgetAll 12,
                    // BudgetAll ends at 10 and that history row is gone. Any older history rows
                    // for the key remain for a later cancel.
                    ExecuteOnPayroll(payrollConnectionString, " delete [dbo].[BudgetHistory] where [PYear] =@PYear and [Period]=@Period and [SectionCode]=@SectionCode and [PositionCode]=@PositionCode and [MDT]=(Select max([MDT]) from [dbo].[BudgetHistory] where [PYear] =@PYear and [Period]=@Period and [SectionCode]=@SectionCode and [PositionCode]=@PositionCode)", parameters);

                }

            }
        }



    }
}
