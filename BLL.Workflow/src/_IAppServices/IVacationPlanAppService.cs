/*
 * Declares reading the vacation plans that a search selects and saving a list of edited plans.
 */
using System.Collections.Generic;
using Models.Workflow.General;

namespace BLL.Workflow._IAppServices
{
    public interface IVacationPlanAppService
    {
        List<VacationPlanDto> GetVacationPlan(VacationPlanSearch search);
        void Edit(List<VacationPlanDto> models);
    }
}
