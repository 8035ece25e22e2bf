namespace DAL.Workflow.Entities.RecruitRequests
{
    /// <summary>The budget that a manpower budget request sets for one year, period and section.</summary>
    public class WF_ManpowerBudgetRequest
    {
        public int MasterRequestCode { get; set; }
        public int PYear { get; set; }
        public int Period { get; set; }
        public int SectionCode { get; set; }
    }

    /// <summary>One position's budget within a manpower budget request.</summary>
    public class WF_ManpowerBudgetRequestDetails
    {
        public int MasterRequestCode { get; set; }
        public int PositionCode { get; set; }
        public int Budget { get; set; }
    }
}
