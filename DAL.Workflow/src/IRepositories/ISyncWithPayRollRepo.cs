/*
 * Declares sending one workflow request, chosen by id and type, to payroll using both databases'
 * connection strings; callers dispose it.
 */
using System;

namespace DAL.Workflow.IRepositories
{
    public interface ISyncWithPayRollRepo : IDisposable
    {
        void SyncRequestWithPayRoll(int requestId, int requestType, string connectionString, string payrollConnectionString, int mainType);
    }
}
