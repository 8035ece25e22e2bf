/*
 * Returns one page of overtime request grid rows: SQL text built from the filter runs through the
 * unit of work's SQL repository, and the filter then shapes the rows into a paging result.
 */
using Dapper;
using DAL.Workflow;
using DAL.Workflow.Functions.AdministrativeRequests;
using Models.Workflow.AdministrativeRequests;
using Models.Workflow.AdministrativeRequests.Dto;
using System;
using System.Data;
using System.Threading.Tasks;
using BLL.Workflow._IAppServices.AdministrativeRequests;
using DAL.Workflow.Functions;
using DALTATO.ExtensionMethods.Paging;


namespace BLL.Workflow.AppServices.AdministrativeRequests
{
    public partial class OverTimeRequestAppService
    {
        #region NewVersion

        public async Task<PagingResult<OverTimeRequestGridDto>> GetPagingGridAll(OverTimeRequestFilterParamsDto requestFilterParamsDto)
        {
            // The same filter object goes both to the query builder and to ToPagingResultAsync, so
            // the two must stay consistent.
            return await unitOfWork.sqlRepository.GetListAsync<OverTimeRequestGridDto>(OverTimeRequestSQLHelper.PagingQuery(requestFilterParamsDto), CommandType.Text).ToPagingResultAsync(requestFilterParamsDto);
        }
        #endregion
    }
}
