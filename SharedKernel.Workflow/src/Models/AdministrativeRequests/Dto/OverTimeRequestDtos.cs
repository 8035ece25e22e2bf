using System;
using DALTATO.ExtensionMethods.Paging;

namespace Models.Workflow.AdministrativeRequests.Dto
{
    /// <summary>What the visibility pass reads of a request grid row.</summary>
    public class RequestGridDto
    {
        public int MasterRequestCode { get; set; }
        public int RequestTypeCode { get; set; }
        public int EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public byte? RequestStatusId { get; set; }
        public int? CreatedBy { get; set; }
        public int? CurrentStepUserId { get; set; }
        public bool IsMainRequest { get; set; }
        public bool IsForEmployee { get; set; }
    }

    public class OverTimeRequestGridDto : RequestGridDto
    {
        public DateTime OverTimeDate { get; set; }
        public decimal Hours { get; set; }
        public long? WeekFormId { get; set; }
    }

    public class OverTimeRequestTimeSheetGridDto : OverTimeRequestGridDto
    {
    }

    /// <summary>Filter and page values of the overtime paging grid. A null value does not filter.</summary>
    public class OverTimeRequestFilterParamsDto : PagingParams
    {
        public int? EmployeeCode { get; set; }
        public byte? RequestStatusId { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
