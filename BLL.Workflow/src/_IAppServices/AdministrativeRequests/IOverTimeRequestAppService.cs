/*
 * Declares the overtime request grids. One runs a request search, one lists the requests that can
 * be linked to one week form, and one lists all requests by a filter, each returned as one page.
 */
using System.Threading.Tasks;
using DALTATO.ExtensionMethods.Paging;
using Models.Workflow;
using Models.Workflow.AdministrativeRequests.Dto;

namespace BLL.Workflow._IAppServices.AdministrativeRequests
{
    public interface IOverTimeRequestAppService
    {
        Task<PagingResult<OverTimeRequestGridDto>> GetFilteredList(RequestSearchDto search);
        Task<PagingResult<OverTimeRequestTimeSheetGridDto>> GetFilteredListToLinkWithWeekForms(long weekFormId);
        Task<PagingResult<OverTimeRequestGridDto>> GetPagingGridAll(OverTimeRequestFilterParamsDto requestFilterParamsDto);
    }
}
