namespace SharedKernel.Workflow
{
    /// <summary>Who opens a request grid.</summary>
    public enum GridRequestUser : byte
    {
        WFUser = 1
    }

    public enum RequestStatus : byte
    {
        Completed = 1
    }
}
