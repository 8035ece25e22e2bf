using System.Collections.Generic;
using DAL.Workflow;
using DAL.Workflow.Entities;
using DAL.Workflow.Models;
using DALTATO.Dapper.OfflineMysql;
using Models.Workflow;
using Models.Workflow.AdministrativeRequests.Dto;

namespace BLL.EServices.AppServices.Base.WF
{
    /// <summary>
    /// Base of the workflow request app services: what they fetch with, the request type they serve,
    /// the current user (LogData, set by the caller) and the two passes that every request grid runs.
    /// </summary>
    public abstract class WFCommonRequestFunctions
    {
        protected readonly IUnitOfWork unitOfWork;
        protected readonly MyConnectionDapper myConnectionDapper;
        protected readonly int RequestTypeCode;
        /// <summary>The grid user of the last search that ApplyInnerFilter saw.</summary>
        protected byte gridUser;

        public LogData LogData { get; set; }

        protected WFCommonRequestFunctions(IUnitOfWork unitOfWork, MyConnectionDapper myConnectionDapper, TypeOfWfRequest requestType)
        {
            this.unitOfWork = unitOfWork;
            this.myConnectionDapper = myConnectionDapper;
            RequestTypeCode = (int)requestType;
        }

        /// <summary>
        /// Stamps the service's request type on the search and keeps its grid user; a timesheet search
        /// is limited to the current user's own requests.
        /// </summary>
        protected void ApplyInnerFilter(ref RequestSearchDto search, bool timeSheetSearch)
        {
            search.RequestTypeCode = RequestTypeCode;
            gridUser = search.GridUser;
            if (timeSheetSearch)
                search.EmployeeCode = LogData.EmployeeCode;
        }

        /// <summary>Removes the rows that the current user may not see.</summary>
        protected void ApplyUserSystemVisibility<T>(List<T> rows, byte? searchRequestStatusId, bool? DisplayRequestOwnerNameThirdLvlEmp,
            int onlyForCreateMatach, bool IgnoreWFStepSameUserCheck, bool IgnoreIsForEmployeeCheckForMainReq) where T : RequestGridDto
        {
            // A status given keeps only rows of that status. Of those a row stays when it is the
            // user's own (a main request only when it is for the employee, unless that check is
            // ignored), when the user created it and its type is onlyForCreateMatach, or when the user
            // holds its current workflow step (any holder will do when IgnoreWFStepSameUserCheck).
            // A row kept only for its step loses the owner's name when DisplayRequestOwnerNameThirdLvlEmp
            // is false.
            rows.RemoveAll(row =>
            {
                if (searchRequestStatusId.HasValue && row.RequestStatusId != searchRequestStatusId)
                    return true;
                bool own = row.EmployeeCode == LogData.EmployeeCode
                           && (!row.IsMainRequest || row.IsForEmployee || IgnoreIsForEmployeeCheckForMainReq);
                bool created = row.CreatedBy == LogData.UserId && row.RequestTypeCode == onlyForCreateMatach;
                if (own || created)
                    return false;
                bool stepHolder = row.CurrentStepUserId.HasValue
                                  && (IgnoreWFStepSameUserCheck || row.CurrentStepUserId == LogData.UserId);
                if (stepHolder && DisplayRequestOwnerNameThirdLvlEmp == false)
                    row.EmployeeName = null;
                return !stepHolder;
            });
        }
    }
}
