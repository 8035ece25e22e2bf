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
            void And(string condition, string name, object value)
            {
                if (value == null)
                    return;
                sql.Append(" and ").Append(condition).Append(" @").Append(name).Append(' ');
                param.Add(name, value);
            }

            And("g.EmployeeCode =", "EmployeeCode", filter.EmployeeCode);
            And("g.RequestStatusId =", "RequestStatusId", filter.RequestStatusId);
            And("g.OverTimeDate >=", "FromDate", filter.FromDate);
            And("g.OverTimeDate <=", "ToDate", filter.ToDate);
            sql.Append(" order by g.OverTimeDate desc, g.MasterRequestCode desc ");
            return (sql.ToString(), param);
        }
    }
}
