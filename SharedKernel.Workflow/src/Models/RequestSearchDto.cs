using Dapper;
using DALTATO.ExtensionMethods.Paging;

namespace Models.Workflow
{
    /// <summary>
    /// Search and page values of a request grid. A null value does not filter.
    /// </summary>
    public class RequestSearchDto : PagingParams
    {
        public int RequestTypeCode { get; set; }
        public int? EmployeeCode { get; set; }
        public byte? RequestStatus { get; set; }
        public long? WeekFormId { get; set; }
        public int? IsApprovedUnitVariable { get; set; }
        public string SortDirection { get; set; }
        public byte GridUser { get; set; }
        public bool IsSystemCall { get; set; }

        /// <summary>
        /// The grid procedures' parameters, each named after its value with the prefix before it;
        /// gridRequestUser is the grid user.
        /// </summary>
        public DynamicParameters ToGetPagingParamsDapper(string prefix, out byte gridRequestUser)
        {
            gridRequestUser = GridUser;
            var parameters = new DynamicParameters();
            parameters.Add(prefix + nameof(RequestTypeCode), RequestTypeCode);
            parameters.Add(prefix + nameof(EmployeeCode), EmployeeCode);
            parameters.Add(prefix + nameof(RequestStatus), RequestStatus);
            parameters.Add(prefix + nameof(WeekFormId), WeekFormId);
            parameters.Add(prefix + nameof(IsApprovedUnitVariable), IsApprovedUnitVariable);
            parameters.Add(prefix + nameof(SortDirection), SortDirection);
            parameters.Add(prefix + nameof(PageNumber), PageNumber);
            parameters.Add(prefix + nameof(PageSize), PageSize);
            return parameters;
        }
    }
}
