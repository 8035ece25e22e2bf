using DAL.Workflow.Models;

namespace BLL.Workflow._IAppServices
{
    /// <summary>A service that acts for the current user, whom the caller sets.</summary>
    public interface ILogData
    {
        LogData LogData { get; set; }
    }
}
