namespace Jalrinix.SopWork.WorkTasks
{
    /// <summary>
    /// State of a work task.
    /// </summary>
    public enum WorkTaskStatus
    {
        Pretreat,
        Pending,
        Running,
        Stop,
        Completed
    }
}
