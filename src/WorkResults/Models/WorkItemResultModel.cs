namespace Jalrinix.SopWork.WorkResults.Models
{
    /// <summary>
    /// 工作项结果集合DTO
    /// </summary>
    public class WorkItemResultModel
    {
        /// <summary>
        /// 工作任务结果
        /// </summary>
        public WorkTaskResult WorkTaskResult { get; set; }

        /// <summary>
        /// 工作结果
        /// </summary>
        public WorkResult WorkResult { get; set; }

        /// <summary>
        /// 工作项结果
        /// </summary>
        public WorkResultItem WorkResultItem { get; set; }
    }
}
