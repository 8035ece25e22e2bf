/*
 * Carries vacation plans between the service and its callers, each giving one employee's days for
 * one year and month, along with the search that picks them.
 */
using System.Collections.Generic;

namespace Models.Workflow.General
{
    public class VacationPlanDto
    {
        public int EmployeeCode { get; set; }
        /// <summary>
        /// Maps onto WfVacationPlan's NotMapped EmployeeName, so an edited name is never saved.
        /// </summary>
        public string EmployeeName { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int? Days { get; set; }
    }

    /// <summary>A null EmployeeCode takes every employee of the sections.</summary>
    public class VacationPlanSearch
    {
        public List<int> SectionCodes { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int? EmployeeCode { get; set; }
    }
}
