using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DAL.Workflow.Entities.General
{
    /// <summary>One employee's vacation plan for one month.</summary>
    [Table("WF_VacationPlan")]
    public class WfVacationPlan
    {
        [Key]
        public int VacationPlanId { get; set; }
        public int EmployeeCode { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int? Days { get; set; }
        /// <summary>The user who last wrote the row; the unit of work sets it.</summary>
        public string UpdatedBy { get; set; }
        /// <summary>Read with the plan, in the language asked for.</summary>
        [NotMapped]
        public string EmployeeName { get; set; }
    }
}
