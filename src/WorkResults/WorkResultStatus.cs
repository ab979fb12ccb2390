namespace Jalrinix.SopWork.WorkResults
{
    /// <summary>
    /// State of a work task result.
    /// </summary>
    public enum WorkResultStatus
    {
        Registered,
        UnStart,
        InProcess,
        WaitHandle,
        WaitAudit,
        Approved,
        Rejected,
        Completed,
        CompletedWithDeviation,
        Signed,
        Closed
    }
}
