/*
 * Holds the data that the payroll sync moves between the workflow and payroll databases: the
 * approved assignment, social-care and back-to-work requests it reads, and the payroll loan
 * request row it binds. RequestStatuses gives the number a new loan row's status starts at. The
 * classes hold values only and check or convert nothing, so a nullable property is null wherever
 * the row had no value.
 */
using System;

namespace DAL.Workflow.Models
{
    /// <summary>The status a payroll loan request starts in.</summary>
    public enum RequestStatuses
    {
        Open = 1
    }

    /// <summary>An approved assignment request as the payroll sync reads it and binds it.</summary>
    public class AssignmentRequestModel
    {
        /// <summary>
        /// The key of the request's WfMasterRequest header; the social-care and back-to-work models
        /// identify their request by the same key.
        /// </summary>
        public int MasterRequestCode { get; set; }
        public int EmployeeCode { get; set; }
        public string Notes { get; set; }
        public DateTime? ContractStartDate { get; set; }
        public DateTime? ContractEndDate { get; set; }
        public int? SubContractCode { get; set; }
        public int? CurrencyCode { get; set; }
        public int? SalaryPayWayCode { get; set; }
        public int? BandCode { get; set; }
        public decimal? Amount { get; set; }
        public int? SectionCode { get; set; }
        public int? CostCenter { get; set; }
        public int? ProjectCode { get; set; }
        public int? PositionCode { get; set; }
        public DateTime? CreationDate { get; set; }
        public DateTime? MDT { get; set; }
    }

    /// <summary>An approved social-care request as the payroll sync reads it.</summary>
    public class SocialCareRequestModel
    {
        public int MasterRequestCode { get; set; }
        public int EmployeeCode { get; set; }
        public int? NumberOfInstallments { get; set; }
        public decimal? LoanAmount { get; set; }
        public DateTime? RequestDate { get; set; }
        /// <summary>
        /// The date and its Hijri text are separate fields, and nothing in the class keeps the two
        /// in step.
        /// </summary>
        public string RequestDateHijri { get; set; }
        public DateTime? CreationDate { get; set; }
        public int? TrackCode { get; set; }
        public string RequestReason { get; set; }
        /// <summary>
        /// Named LoanBandCode here but BandCode on LoanRequestModel, so copying by matching names
        /// would not carry it across.
        /// </summary>
        public int? LoanBandCode { get; set; }
        public int? CalculateNumber { get; set; }
        public int? SocialCareTypeCode { get; set; }
        public int? LevelCode { get; set; }
    }

    /// <summary>A payroll loan request row as the payroll sync binds it.</summary>
    public class LoanRequestModel
    {
        public int Serial { get; set; }
        public int EmployeeCode { get; set; }
        public DateTime? RequestDate { get; set; }
        public string RequestDateHijri { get; set; }
        public string RequestReason { get; set; }
        public decimal? LoanAmount { get; set; }
        public int? NumberOfInstallments { get; set; }
        /// <summary>
        /// A RequestStatuses value stored as its plain number, so Open goes in as 1.
        /// </summary>
        public int RequestStatusCode { get; set; }
        public int? StepNumber { get; set; }
        public int? TrackCode { get; set; }
        public string RecordAddBy { get; set; }
        public DateTime? RecordAddDate { get; set; }
        public string RecordLastChangeBy { get; set; }
        public DateTime? RecordChangeDate { get; set; }
        public int? WebLinkSerial { get; set; }
        public DateTime? MDT { get; set; }
        public int? BandCode { get; set; }
        public int? CalculateNumber { get; set; }
        public int? SocialCareTypeCode { get; set; }
        /// <summary>
        /// Not nullable here, unlike SocialCareRequestModel.LevelCode, so a null level read there
        /// must become a number before it is set here.
        /// </summary>
        public int LevelCode { get; set; }
    }

    /// <summary>An approved back-to-work request as the payroll sync reads it and binds it.</summary>
    public class BackToWorkRequestModel
    {
        public int MasterRequestCode { get; set; }
        public int EmployeeCode { get; set; }
        public DateTime? BackToWorkDate { get; set; }
        public string BackToWorkDateHijri { get; set; }
        public string Notes { get; set; }
        public DateTime? CreationDate { get; set; }
    }
}
