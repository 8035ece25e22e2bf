/*
 * Serves overtime requests from stored procedures through Dapper. Each query first lets the shared
 * base apply its inner filter to the search, then fetches one page. For calls not marked as system
 * calls, it then adjusts the returned rows to what the current user may see. The constructor binds
 * the base to the overtime request type, and the week-form query builds its own search for linking
 * requests to a time sheet.
 */
using AutoMapper;
using BLL.EServices;
using BLL.EServices.AppServices.Base;
using BLL.EServices.AppServices.Base.WF;
using BLL.EServices.SendMail.QueueJob;
using BLL.Workflow._IAppServices;
using BLL.Workflow._IAppServices.AdministrativeRequests;
using DAL.Workflow;
using DAL.Workflow.Entities;
using Microsoft.EntityFrameworkCore;
using Models.Workflow;
using Models.Workflow.AdministrativeRequests;
using Models.Workflow.AdministrativeRequests.Dto;
using DALTATO.Dapper.OfflineMysql;
using DALTATO.ExtensionMethods.Paging;
using SharedKernel.Workflow;
using System;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace BLL.Workflow.AppServices.AdministrativeRequests
{
    public partial class OverTimeRequestAppService : WFCommonRequestFunctions,
                                             IOverTimeRequestAppService, ILogData, ISendMailData
    {
        /// <summary>
        /// Binds the shared workflow base to the overtime request type; the unit of work and Dapper
        /// connection are handed to the base for the queries below.
        /// </summary>
        public OverTimeRequestAppService(IUnitOfWork unitOfWork, MyConnectionDapper myConnectionDapper)
            : base(unitOfWork, myConnectionDapper, TypeOfWfRequest.OverTimeRequest)
        {
        }

        #region Queries
        public async Task<PagingResult<OverTimeRequestGridDto>>
                                      GetFilteredList(RequestSearchDto search)
        {
            // The base filter runs before the parameters are built, so whatever it adds to the
            // search reaches the procedure; timeSheetSearch false selects the general grid.
            ApplyInnerFilter(ref search, timeSheetSearch: false);

            // ToGetPagingParamsDapper also yields gridRequestUser, which later decides whether the
            // same-user workflow step check is skipped.
            PagingResult<OverTimeRequestGridDto> pagingResult =
                await myConnectionDapper.GetPagedAsync<OverTimeRequestGridDto>(
                        "OverTimeRequest_GetFilteredList_Search",
                        search.ToGetPagingParamsDapper("", out byte gridRequestUser)
                        );
            // Visibility is adjusted only for non-system calls, keyed to the searched status and
            // this request type.
            if (search.IsSystemCall == false)
                ApplyUserSystemVisibility(pagingResult.DataItems,
searchRequestStatusId: search.RequestStatus,
DisplayRequestOwnerNameThirdLvlEmp: null,
onlyForCreateMatach: this.RequestTypeCode,
IgnoreWFStepSameUserCheck: gridRequestUser == (byte)GridRequestUser.WFUser,
IgnoreIsForEmployeeCheckForMainReq: false);

            return pagingResult;
        }

        public async Task<PagingResult<OverTimeRequestTimeSheetGridDto>>
                                     GetFilteredListToLinkWithWeekForms(long weekFormId)
        {
            RequestSearchDto search = new RequestSearchDto();

            ApplyInnerFilter(ref search, timeSheetSearch: true);

            // These are set after the inner filter, so the week form, the approved-unit value 1
            // and ascending order are what reach the procedure.
            search.WeekFormId = weekFormId;

            search.IsApprovedUnitVariable = 1;

            search.SortDirection = "ASC";

            PagingResult<OverTimeRequestTimeSheetGridDto> pagingResult =
                await myConnectionDapper.GetPagedAsync<OverTimeRequestTimeSheetGridDto>(
                        "OverTimeRequestTimeSheet_GetFilteredList_Get",
                        search.ToGetPagingParamsDapper("", out byte gridRequestUser)
                        );

            // Same visibility step as the general grid, but with this query's own status argument.
            if (search.IsSystemCall == false)
                ApplyUserSystemVisibility(pagingResult.DataItems,
                                searchRequestStatusId:
                                gridUser == (byte)GridRequestUser.WFUser ?
                                (byte?)RequestStatus.Completed : null,
                                DisplayRequestOwnerNameThirdLvlEmp: null,
                                onlyForCreateMatach: this.RequestTypeCode,
                                IgnoreWFStepSameUserCheck: gridRequestUser == (byte)GridRequestUser.WFUser,
                                IgnoreIsForEmployeeCheckForMainReq: false);
            return pagingResult;
        }
        #endregion
    }
}
