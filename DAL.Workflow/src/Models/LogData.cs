namespace DAL.Workflow.Models
{
    /// <summary>The current user, as the caller of a service sets it.</summary>
    public class LogData
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public int EmployeeCode { get; set; }
    }
}
