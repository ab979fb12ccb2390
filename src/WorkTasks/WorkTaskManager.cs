/*
 * Turns a scheduler trigger for a work task into one or more work-task results. JobTriggerAsync
 * reloads the task and works out result time windows, either from EstimatedTime alone or by
 * expanding the task's Expression through CronHelper. It hands each window to
 * IWorkTaskResultManager. When the scheduler reports no next trigger, the task is completed and
 * saved immediately.
 */
using Jalrinix.Utility.Cron;
using Jalrinix.Utility.Date;
using Jalrinix.SopWork.WorkResults;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;
using Volo.Abp.Uow;

namespace Jalrinix.SopWork.WorkTasks
{
    public class WorkTaskManager : DomainService, IWorkTaskManager
    {
        private readonly IWorkTaskRepository _workTaskRepository;
        private readonly IWorkTaskResultManager _workTaskResultManager;
        private readonly IUnitOfWorkManager _unitOfWorkManager;

        public WorkTaskManager(IWorkTaskRepository workTaskRepository
            , IWorkTaskResultManager workTaskResultManager
            , IUnitOfWorkManager unitOfWorkManager
            )
        {
            this._workTaskRepository = workTaskRepository;
            this._workTaskResultManager = workTaskResultManager;
            this._unitOfWorkManager = unitOfWorkManager;
        }


        /// <summary>
        /// 调度触发时生成作业结果
        /// </summary>
        /// <param name="workTaskId"></param>
        /// <param name="currentTriggerTime">触发时间</param>
        /// <param name="nextTriggerTime">下次执行时间，可以为null</param>
        /// <returns></returns>
        public async Task JobTriggerAsync(
            Guid workTaskId,
            DateTime currentTriggerTime,
            DateTime? nextTriggerTime)
        {
            //重新获取聚合根
            var workTask = await _workTaskRepository.GetAsync(workTaskId).ConfigureAwait(false);
            Logger.LogInformation($"触发开始时间：[{currentTriggerTime}]，结束时间：[{nextTriggerTime}]");

            //相等或者空，则当成Interval和OneTime处理
            if (workTask.DispatchCron == workTask.Expression
                || workTask.Expression.IsNullOrWhiteSpace()
                )
            {
                // When Expression is blank or identical to DispatchCron, each trigger produces one
                // window that starts at the trigger time and lasts EstimatedTime, parsed into a
                // TimeSpan by Prase. For example, a trigger at 08:00 with a parsed span of two
                // hours gives 08:00 to 10:00.
                var produceTime = workTask.EstimatedTime.Prase();
                DateTime endTime = currentTriggerTime.Add(produceTime);
                // A zero duration combined with a known next trigger stretches the window up to
                // that trigger, so 08:00 with a next trigger of 12:00 gives 08:00 to 12:00. With
                // no next trigger, the window stays zero length.
                if (produceTime == TimeSpan.Zero && nextTriggerTime != null)
                {
                    endTime = nextTriggerTime.Value;
                }
                await _workTaskResultManager.CreateByWorkTaskAsync(workTask,
                        currentTriggerTime,
                        endTime).ConfigureAwait(false);
            }
            else
            {
                List<CronResult> cronResults = new List<CronResult>();
                // An Expression starting with "P" takes CronHelper's customised path, which
                // receives only the current trigger time. Any other expression is expanded between
                // this trigger and the next one, or one day later when there is no next trigger.
                if (workTask.Expression.StartsWith("P"))
                {
                    cronResults = CronHelper.GetCustomizeInScopeCronResults(workTask.Expression
                    , workTask.EstimatedTime.Prase()
                    , currentTriggerTime);
                }
                else {
                    //如果是固定时间间隔，那么下次执行时间有可能为null
                    cronResults = CronHelper.GetCronResults(workTask.Expression
                        , workTask.EstimatedTime.Prase()
                        , currentTriggerTime
                        , nextTriggerTime ?? currentTriggerTime.AddDays(1));
                }
                
                

                // Each cron result becomes its own work-task result, and the results are created
                // one after another in list order.
                foreach (var cronResult in cronResults)
                {
                    await _workTaskResultManager.CreateByWorkTaskAsync(workTask,
                            cronResult.Begin,
                            cronResult.End)
                        .ConfigureAwait(false);
                }
            }

            //此处意为已经处理了最后一个
            if (!nextTriggerTime.HasValue)
            {
                // A null nextTriggerTime marks this as the last trigger. Complete queues
                // WorkTaskCompleteEto, and autoSave makes the repository save the change
                // immediately.
                workTask.Complete();
                await _workTaskRepository.UpdateAsync(workTask, autoSave: true).ConfigureAwait(false);
            }
        }
    }
}
