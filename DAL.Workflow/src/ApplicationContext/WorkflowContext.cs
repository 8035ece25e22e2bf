/*
 * Entity Framework Core context over the workflow database that tracks WF_VacationPlan rows; the
 * repositories also run Dapper SQL on its connection.
 */
using DAL.Workflow.Entities.General;
using Microsoft.EntityFrameworkCore;

namespace DAL.Workflow.ApplicationContext
{
    public class WorkflowContext : DbContext
    {
        public WorkflowContext(DbContextOptions<WorkflowContext> options) : base(options)
        {
        }

        public DbSet<WfVacationPlan> WfVacationPlan { get; set; }
    }
}
