namespace Jalrinix.SopWork.WorkResults.Models
{
    /// <summary>
    /// Pairs a work result with the task result it belongs to.
    /// </summary>
    public class WorkResultModel
    {
        /// <summary>
        /// 工作任务结果
        /// </summary>
        public WorkTaskResult WorkTaskResult { get; set; }

        /// <summary>
        /// 工作结果
        /// </summary>
        public WorkResult WorkResult { get; set; }
    }
}
