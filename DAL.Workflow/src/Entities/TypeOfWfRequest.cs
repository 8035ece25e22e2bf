namespace DAL.Workflow.Entities
{
    /// <summary>The RequestTypeCode of a workflow request.</summary>
    public enum TypeOfWfRequest
    {
        BudgetRequest = 1,
        BackToWorkRequest = 2,
        SocialCare = 3,
        AssignmentRequest = 4,
        OverTimeRequest = 5
    }
}
