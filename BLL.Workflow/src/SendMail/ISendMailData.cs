namespace BLL.EServices.SendMail.QueueJob
{
    /// <summary>Marks a service whose requests may queue mail.</summary>
    public interface ISendMailData
    {
    }
}
