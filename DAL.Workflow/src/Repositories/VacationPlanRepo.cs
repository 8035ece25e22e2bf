using System.Collections.Generic;
using System.Linq;
using Dapper;
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Entities.General;
using DAL.Workflow.Models;
using Microsoft.EntityFrameworkCore;

namespace DAL.Workflow.Repositories
{
    public class VacationPlanRepo
    {
        private readonly WorkflowContext _context;

        public VacationPlanRepo(WorkflowContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The plans of the sections' employees for one year and month, of one employee when
        /// employeeCode is given, each with the employee's name in the language lang.
        /// </summary>
        public List<WfVacationPlan> Get(List<int> sectionCodes, int year, int month, int? employeeCode, int lang)
        {
            string sql = " select p.*, case when @lang = @arabic then e.EmployeeNameAr else e.EmployeeNameEn end EmployeeName"
                       + " from WF_VacationPlan p inner join Employees e on e.EmployeeCode = p.EmployeeCode"
                       + " where e.SectionCode in @sectionCodes and p.Year = @year and p.Month = @month"
                       + " and (@employeeCode is null or p.EmployeeCode = @employeeCode)"
                       + " order by p.EmployeeCode";
            var param = new { sectionCodes, year, month, employeeCode, lang, arabic = (int)Languages.Arabic };
            return _context.Database.GetDbConnection().Query<WfVacationPlan>(sql, param).ToList();
        }

        /// <summary>
        /// Updates the plan of the same employee, year and month, or adds the plan when there is none.
        /// </summary>
        public void Edit(WfVacationPlan plan)
        {
            var row = _context.WfVacationPlan.FirstOrDefault(p => p.EmployeeCode == plan.EmployeeCode && p.Year == plan.Year && p.Month == plan.Month);
            if (row == null)
            {
                _context.WfVacationPlan.Add(plan);
                return;
            }
            plan.VacationPlanId = row.VacationPlanId;
            _context.Entry(row).CurrentValues.SetValues(plan);
        }
    }
}
