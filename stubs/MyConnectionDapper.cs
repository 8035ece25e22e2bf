// Stand-in for the maker's MySQL paging connection (DALTATO.Dapper.OfflineMysql): runs a stored
// procedure with Dapper on MySqlConnector and hands back its rows as one page.
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using DALTATO.ExtensionMethods.Paging;
using MySqlConnector;

namespace DALTATO.Dapper.OfflineMysql
{
    public class MyConnectionDapper
    {
        private readonly string _connectionString;

        public MyConnectionDapper(string connectionString)
        {
            _connectionString = connectionString;
        }

        public async Task<PagingResult<T>> GetPagedAsync<T>(string procedure, object param)
        {
            using (var db = new MySqlConnection(_connectionString))
            {
                var rows = await db.QueryAsync<T>(procedure, param, commandType: CommandType.StoredProcedure);
                return new PagingResult<T> { DataItems = rows.ToList() };
            }
        }
    }
}
