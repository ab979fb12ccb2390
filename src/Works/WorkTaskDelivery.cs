namespace Jalrinix.SopWork.Works
{
    /// <summary>
    /// How a work task is delivered: once, or by its scheduled job.
    /// </summary>
    public enum WorkTaskDelivery
    {
        OneTime,
        Task
    }
}
