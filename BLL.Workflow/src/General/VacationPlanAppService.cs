/*
 * Fetches vacation plans matching a section, year, month and employee filter in the configured
 * language and maps them to DTOs, and writes edited plans back. Edit passes this service's LogData
 * to the unit of work, saves row by row, then commits once.
 */
using BLL.Workflow._IAppServices;
using DAL.Workflow;
using DAL.Workflow.Entities.General;
using DAL.Workflow.Models;
using AutoMapper;
using Models.Workflow.General;
using System.Collections.Generic;

namespace BLL.Workflow.AppServices.General
{
    public class VacationPlanAppService : IVacationPlanAppService, ILogData
    {
        private readonly IMapper _mapper;
        private readonly IUnitOfWork _unitOfWork;
        public LogData LogData { get; set; }
        // ctor
        public VacationPlanAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        public List<VacationPlanDto> GetVacationPlan(VacationPlanSearch search)
        {        
            // The current language is cast to its integer value and passed with the search
            // filters.
            var model = _unitOfWork.VacationPlanRepo
                        .Get(search.SectionCodes, search.Year, search.Month, search.EmployeeCode, (int)ApplicationContext.AppConfiguration.CurrentLanguage);

            return _mapper.Map<List<VacationPlanDto>>(model);
        }

        public void Edit(List<VacationPlanDto> models)
        {
            // This runs before any save, so the saves below use the LogData set on this service.
            _unitOfWork.LogData = LogData;
            foreach (var model in models)
            {
                // Rows with EmployeeCode 0 are skipped and never saved.
                if (model.EmployeeCode != 0)
                {
                    var vacPlan = _mapper.Map<WfVacationPlan>(model);
                    _unitOfWork.VacationPlanRepo.Edit(vacPlan);
                    // SaveChanges runs once per kept row; the Commit after the loop still runs if
                    // the list is empty or every row was skipped.
                    _unitOfWork.SaveChanges();
                }
            }
            _unitOfWork.Commit();
        }
    }
}
