/*
 * Pairs a work task result object with a separately supplied new status value.
 */
namespace Jalrinix.SopWork.WorkResults.Etos
{
    public class WorkTaskResultStatusChangedEventData
    {
        public WorkTaskResult WorkTaskResult { get; set; }

        public WorkResultStatus NewStatus { get; set; }
    }
}
