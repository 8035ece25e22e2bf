// Stand-in for the maker's data layer (DALTATO.Dapper): runs SQL with Dapper on a
// System.Data.SqlClient connection opened for each call.
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Dapper;

namespace DALTATO.Dapper
{
    public static class DapperDataLayer
    {
        public static IEnumerable<T> Query<T>(string connectionString, string sql)
        {
            return Query<T>(connectionString, sql, null);
        }

        public static IEnumerable<T> Query<T>(string connectionString, string sql, object param)
        {
            using (var db = new SqlConnection(connectionString))
                return db.Query<T>(sql, param).ToList();
        }

        public static int Execute(string connectionString, string sql)
        {
            using (var db = new SqlConnection(connectionString))
                return db.Execute(sql);
        }
    }
}
