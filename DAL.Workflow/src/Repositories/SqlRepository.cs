/*
 * Runs a query given as an SQL text and parameter pair on the workflow context's own connection
 * and returns all of its rows as a list.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using DAL.Workflow.ApplicationContext;
using Microsoft.EntityFrameworkCore;

namespace DAL.Workflow.Repositories
{
    /// <summary>Runs SQL with Dapper on the context's connection.</summary>
    public class SqlRepository
    {
        private readonly WorkflowContext _context;

        public SqlRepository(WorkflowContext context)
        {
            _context = context;
        }

        public async Task<List<T>> GetListAsync<T>((string Sql, object Param) query, CommandType commandType)
        {
            // Dapper opens the connection for the call if it is closed and closes it again
            // afterwards. It maps each column to the T property of the same name. commandType
            // tells whether query.Sql is text or a procedure name.
            var rows = await _context.Database.GetDbConnection().QueryAsync<T>(query.Sql, query.Param, commandType: commandType);
            return rows.ToList();
        }
    }
}
