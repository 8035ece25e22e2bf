using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Models;
using DAL.Workflow.Repositories;
using Microsoft.EntityFrameworkCore;

namespace DAL.Workflow
{
    public interface IUnitOfWork
    {
        VacationPlanRepo VacationPlanRepo { get; }
        SqlRepository sqlRepository { get; }
        /// <summary>The user written as the author of the rows that SaveChanges writes.</summary>
        LogData LogData { get; set; }
        int SaveChanges();
        void Commit();
    }

    /// <summary>
    /// The repositories over one WorkflowContext. The first SaveChanges begins a transaction and
    /// Commit ends it, so nothing that was saved stays when Commit never runs.
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        private readonly WorkflowContext _context;

        public UnitOfWork(WorkflowContext context)
        {
            _context = context;
            VacationPlanRepo = new VacationPlanRepo(context);
            sqlRepository = new SqlRepository(context);
        }

        public VacationPlanRepo VacationPlanRepo { get; }
        public SqlRepository sqlRepository { get; }
        public LogData LogData { get; set; }

        public int SaveChanges()
        {
            if (_context.Database.CurrentTransaction == null)
                _context.Database.BeginTransaction();
            foreach (var entry in _context.ChangeTracker.Entries())
            {
                bool written = entry.State == EntityState.Added || entry.State == EntityState.Modified;
                if (written && entry.Metadata.FindProperty("UpdatedBy") != null)
                    entry.Property("UpdatedBy").CurrentValue = LogData.UserName;
            }
            return _context.SaveChanges();
        }

        public void Commit()
        {
            if (_context.Database.CurrentTransaction != null)
                _context.Database.CommitTransaction();
        }
    }
}
