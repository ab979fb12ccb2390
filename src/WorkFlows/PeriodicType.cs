namespace Jalrinix.SopWork.WorkFlows
{
    /// <summary>
    /// Period of a workflow reminder.
    /// </summary>
    public enum PeriodicType
    {

    }
}
