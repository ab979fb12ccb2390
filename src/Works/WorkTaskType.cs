namespace Jalrinix.SopWork.Works
{
    /// <summary>
    /// Collaboration mode of a work task.
    /// </summary>
    public enum WorkTaskType
    {
        Normal
    }
}
