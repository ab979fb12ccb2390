/*
 * Checks that a work task has every field needed for publishing and moves it to Running, or moves
 * it to Pretreat when it is only being saved.
 */
using Volo.Abp;
using Jalrinix.SopWork.Works;

namespace Jalrinix.SopWork.WorkTasks
{
    public static class WorkTaskExtension
    {
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="workTask"></param>
        /// <param name="isComplete">是否完成：保存为预处理状态，发布为运行状态，启动开始是需设置调度</param>
        public static void CheckIsCompleted(this WorkTask workTask,bool? isComplete)
        {
            // A null isComplete counts as false, so the task is saved as Pretreat without any
            // checks.
            if (isComplete ?? false)
            {
                if (workTask.TaskType == null)
                {
                    throw new UserFriendlyException("请填写协作模式！");
                }
                if (workTask.ExecDepartmentId == null)
                {
                    throw new UserFriendlyException("请填写执行部门！");
                }
                if (workTask.DeliveryType == null)
                {
                    throw new UserFriendlyException("请填写下发模式！");
                }
                // Both planned times must be present; their order is not compared.
                if (!workTask.PlanBeginTime.HasValue || !workTask.PlanEndTime.HasValue)
                {
                    throw new UserFriendlyException("请填写执行时间！");
                }
                // Only Task delivery needs a recurrence rule, and either a TimeStrategyId or a
                // non-blank DispatchCron satisfies it.
                if (workTask.DeliveryType == WorkTaskDelivery.Task)
                {
                    if (workTask.TimeStrategyId == null && workTask.DispatchCron.IsNullOrWhiteSpace())
                    {
                        throw new UserFriendlyException("请填写循环规则！");
                    }
                }
                if (workTask.BusinessType.IsNullOrWhiteSpace())
                {
                    throw new UserFriendlyException("请设置业务类型！");
                }
                // The checks run in order and stop at the first missing field, so the user sees
                // one message at a time. Running may then queue job recreate or restart events.
                workTask.Running();
            }
            else
            {
                workTask.Pretreat();
            }
        }
    }
}
