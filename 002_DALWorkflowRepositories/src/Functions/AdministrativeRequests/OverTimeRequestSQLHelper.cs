using System.Text;
using Dapper;
using Models.Workflow.AdministrativeRequests.Dto;

namespace DAL.Workflow.Functions.AdministrativeRequests
{
    public static class OverTimeRequestSQLHelper
    {
        /// <summary>
        /// The overtime grid query, newest first, with a condition and a parameter for each value the
        /// filter gives. The page values are not used: the caller slices the list.
        /// </summary>
        public static (string Sql, object Param) PagingQuery(OverTimeRequestFilterParamsDto filter)
        {
            var sql = new StringBuilder(" select g.* from WF_OverTimeRequestsGrid g where 1 = 1 ");
            var param = new DynamicParameters();
            if (filter.EmployeeCode.HasValue)
            {
                sql.Append(" and g.EmployeeCode = @EmployeeCode ");
                param.Add("EmployeeCode", filter.EmployeeCode);
            }
            if (filter.RequestStatusId.HasValue)
            {
                sql.Append(" and g.RequestStatusId = @RequestStatusId ");
                param.Add("RequestStatusId", filter.RequestStatusId);
            }
            if (filter.FromDate.HasValue)
            {
                sql.Append(" and g.OverTimeDate >= @FromDate ");
                param.Add("FromDate", filter.FromDate);
            }
            if (filter.ToDate.HasValue)
            {
                sql.Append(" and g.OverTimeDate <= @ToDate ");
                param.Add("ToDate", filter.ToDate);
            }
            sql.Append(" order by g.OverTimeDate desc, g.MasterRequestCode desc ");
            return (sql.ToString(), param);
        }
    }
}
