/*
 * Lets AutoMapper copy vacation plans both ways between WfVacationPlan and VacationPlanDto by
 * matching property names; a plan made from a DTO leaves VacationPlanId and UpdatedBy at their
 * defaults.
 */
using AutoMapper;
using DAL.Workflow.Entities.General;
using Models.Workflow.General;

namespace BLL.Workflow
{
    public class WorkflowProfile : Profile
    {
        public WorkflowProfile()
        {
            CreateMap<WfVacationPlan, VacationPlanDto>();
            CreateMap<VacationPlanDto, WfVacationPlan>();
        }
    }
}
