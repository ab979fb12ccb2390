namespace Jalrinix.SopWork.Works
{
    /// <summary>
    /// Kind of a workflow reminder rule.
    /// </summary>
    public enum WorkFlowAlarmRuleType
    {

    }
}
