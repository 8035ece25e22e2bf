namespace DAL.Workflow.Entities
{
    /// <summary>A row of WF_MasterRequests, the header every workflow request shares.</summary>
    public class WfMasterRequest
    {
        public int MasterRequestCode { get; set; }
        /// <summary>On a cancel request, the MasterRequestCode of the request it cancels.</summary>
        public int? CancelRequestNumber { get; set; }
    }
}
