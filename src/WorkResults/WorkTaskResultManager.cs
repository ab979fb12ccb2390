/*
 * Creates and re-creates task execution results. CreateByWorkTaskAsync turns a scheduled task and
 * a plan window into a new result built from the stored workflow snapshot for the task's version.
 * It gives each work a sequential code from GetWorkMaxCode, and a process-wide semaphore plus a
 * fresh unit of work make those code reads and the insert run one at a time. ReDoAsync clones an
 * existing result with its points, works, items and executors into a new result and links the old
 * result to it. GetStatsForListAsync serves list statistics through a distributed cache keyed by
 * the requested ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Jalrinix.SopWork.WorkResults.Extensions;
using Jalrinix.SopWork.WorkResults.Models;
using Jalrinix.SopWork.WorkTasks;
using Jalrinix.SopWork.Works;
using Jalrinix.SopWork.WorkFlows;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Threading;

namespace Jalrinix.SopWork.WorkResults
{
    public class WorkTaskResultManager : Volo.Abp.Domain.Services.DomainService, IWorkTaskResultManager
    {
        /// <summary>
        /// The semaphore is static, so every instance in the process shares its single permit; it
        /// serializes CreateByWorkTaskAsync so that two calls cannot read the same highest work
        /// code.
        /// </summary>
        private static readonly SemaphoreSlim WorkCodeLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Holds list statistics, which GetStatsForListAsync fills from the Dapper repository on a
        /// miss.
        /// </summary>
        protected Volo.Abp.Caching.IDistributedCache<WorkTaskResultStatForListModelsCacheItem> WorkTaskResultStatForListModelsCache { get; set; }

        private readonly IWorkTaskRepository _workTaskRepository;
        private readonly IWorkResultRepository _workResultRepository;
        private readonly IWorkTaskResultRepository _workTaskResultRepository;
        private readonly IWorkFlowSnapshotRepository _workFlowSnapshotRepository;
        private readonly IWorkTaskResultDapperRepository _workTaskResultDapperRepository;
        private readonly Volo.Abp.Json.IJsonSerializer _jsonSerializer;
        private readonly Volo.Abp.Guids.IGuidGenerator _guidGenerator;
        private readonly Volo.Abp.Uow.IUnitOfWorkManager _unitOfWorkManager;

        private readonly IWorkFlowSnapshotManager _workFlowSnapshotManager;

        public WorkTaskResultManager(
            IWorkTaskRepository workTaskRepository,
            IWorkResultRepository workResultRepository,
            IWorkTaskResultRepository workTaskResultRepository,
            IWorkFlowSnapshotRepository workFlowSnapshotRepository,
            IWorkTaskResultDapperRepository workTaskResultDapperRepository,
            Volo.Abp.Json.IJsonSerializer jsonSerializer,
            Volo.Abp.Guids.IGuidGenerator guidGenerator,
            Volo.Abp.Uow.IUnitOfWorkManager unitOfWorkManager,
            IWorkFlowSnapshotManager workFlowSnapshotManager,
            Volo.Abp.Caching.IDistributedCache<WorkTaskResultStatForListModelsCacheItem> workTaskResultStatForListModelsCache)
        {
            _workTaskRepository = workTaskRepository;
            _workResultRepository = workResultRepository;
            _workTaskResultRepository = workTaskResultRepository;
            _workFlowSnapshotRepository = workFlowSnapshotRepository;
            _jsonSerializer = jsonSerializer;
            _guidGenerator = guidGenerator;
            _unitOfWorkManager = unitOfWorkManager;
            _workTaskResultDapperRepository = workTaskResultDapperRepository;
            WorkTaskResultStatForListModelsCache = workTaskResultStatForListModelsCache;
            _workFlowSnapshotManager = workFlowSnapshotManager;
        }

        /// <summary>
        /// 执行任务—再次执行
        /// </summary>
        /// <param name="workTaskResultId"></param>
        /// <param name="execUserIds"></param>
        /// <param name="planBeginTime"></param>
        /// <param name="planEndTime"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        public async Task<WorkTaskResult> ReDoAsync(
            Guid workTaskResultId,
            List<Guid> execUserIds = null,
            DateTime? planBeginTime = null,
            DateTime? planEndTime = null,
            string remark = null)
        {
            // The ABP repository's GetAsync throws EntityNotFoundException when no row has this
            // id, so the overload below never receives null from here.
            var workTaskResult = await _workTaskResultRepository.GetAsync(workTaskResultId);

            return await ReDoAsync(workTaskResult, execUserIds, planBeginTime, planEndTime, remark);
        }

        public async Task<WorkTaskResult> ReDoAsync(
            WorkTaskResult workTaskResult,
            List<Guid> execUserIds = null,
            DateTime? planBeginTime = null,
            DateTime? planEndTime = null,
            string remark = null)
        {
            // The copy keeps the source's workflow, version, location, task and business fields
            // but gets a new id. It clears the actual begin and end times, the workflow instance
            // identity and its own relaunch link.
            var newWorkTaskResult = new WorkTaskResult(GuidGenerator.Create())
            {
                TenantId = workTaskResult.TenantId,
                WorkFlowId = workTaskResult.WorkFlowId,
                WorkFlowName = workTaskResult.WorkFlowName,
                CurrentVersion = workTaskResult.CurrentVersion,
                FinishType = workTaskResult.FinishType,
                LocationId = workTaskResult.LocationId,
                LocationName = workTaskResult.LocationName,
                WorkTaskId = workTaskResult.WorkTaskId,
                WorkTaskName = workTaskResult.WorkTaskName,
                PlanBeginTime = planBeginTime ?? workTaskResult.PlanBeginTime ?? workTaskResult.BeginTime,
                PlanEndTime = planEndTime ?? workTaskResult.PlanEndTime ?? workTaskResult.EndTime,
                ExecDepartmentId = workTaskResult.ExecDepartmentId,
                TaskType = workTaskResult.TaskType,
                BusinessType = workTaskResult.BusinessType,
                BusinessId = workTaskResult.BusinessId,
                BusinessCode = workTaskResult.BusinessCode,
                BusinessName = workTaskResult.BusinessName,
                TaskResultName = workTaskResult.TaskResultName,
                BeginTime = null,
                EndTime = null,
                WorkInstanceIdentity = null,
                RelaunchTaskId = null,
                Remark = remark ?? workTaskResult.Remark,
            };

            // With no new executors given, the source's stored executor string is reused as is;
            // otherwise the ids are joined with commas, so two ids a and b become "a,b".
            if (execUserIds.IsNullOrEmpty())
            {
                newWorkTaskResult.SetExecUserIds(workTaskResult.ExecUserId);
            }
            else
            {
                newWorkTaskResult.SetExecUserIds(execUserIds.JoinAsString(","));
            }

            newWorkTaskResult.SetWorkflowKey(workTaskResult.WorkflowKey, workTaskResult.WorkflowKeyName);

            // Marks the source as relaunched by pointing it at the copy; the UpdateAsync at the
            // end saves this change.
            workTaskResult.RelaunchTaskId = newWorkTaskResult.Id;

            // Points are re-created with new ids and re-parented to the copy, keeping the workflow
            // point, code, name and order.
            foreach (var point in workTaskResult.Points)
            {
                var newPoint = new WorkPoint(GuidGenerator.Create())
                {
                    TenantId = point.TenantId,
                    WorkFlowId = point.WorkFlowId,
                    WorkTaskId = point.WorkTaskId,
                    WorkFlowPointId = point.WorkFlowPointId,
                    WorkTaskResultId = newWorkTaskResult.Id,
                    PointId = point.PointId,
                    PointCode = point.PointCode,
                    PointName = point.PointName,
                    SortNum = point.SortNum,
                    Remark = point.Remark,
                };
                newWorkTaskResult.Points.Add(newPoint);
            }

            // Works carry over their recorded progress: start and finish times, the completion
            // flag, the result status, the unlock fields and the item values. The rerun therefore
            // begins from the previous state rather than blank.
            foreach (var work in workTaskResult.Works)
            {
                // For Normal tasks each work's executor is the first id in the copy's executor
                // list, or null when that list is empty; other task types leave it null.
                var workResult = new WorkResult(GuidGenerator.Create())
                {
                    TenantId = work.TenantId,
                    WorkFlowId = work.WorkFlowId,
                    WorkFlowPointId = work.WorkFlowPointId,
                    WorkTaskId = work.WorkTaskId,
                    WorkTaskExecutorId = work.WorkTaskExecutorId,
                    WorkId = work.WorkId,
                    WorkCode = work.WorkCode,
                    WorkName = work.WorkName,
                    Description = work.Description,
                    StatusGroupId = work.StatusGroupId,
                    ModelType = work.ModelType,
                    ObjectId = work.ObjectId,
                    ObjectName = work.ObjectName,
                    ObjectInstanceId = work.ObjectInstanceId,
                    ObjectInstanceCode = work.ObjectInstanceCode,
                    ObjectInstanceName = work.ObjectInstanceName,

                    UnlockType = work.UnlockType,
                    UnlockKey = work.UnlockKey,
                    UnlockTime = work.UnlockTime,

                    ExecutorId = workTaskResult.TaskType != WorkTaskType.Normal ? null : newWorkTaskResult.GetExecUserIds().Cast<Guid?>().FirstOrDefault(),
                    ExecutorName = null,
                    StartTime = work.StartTime,
                    FinishTime = work.FinishTime,
                    IsCompleted = work.IsCompleted,
                    SortNum = work.SortNum,
                    Remark = work.Remark,

                    ExtraProperties = work.ExtraProperties,

                    IsNeedTakePhoto = work.IsNeedTakePhoto,
                }
                .SetWorkTaskResultInfo(newWorkTaskResult.Id, newWorkTaskResult.WorkFlowName, newWorkTaskResult.WorkTaskName, newWorkTaskResult.TaskResultName, newWorkTaskResult.CurrentVersion);

                // The status is set through SetResultStatus, which copies both the status id and
                // its value.
                workResult.SetResultStatus(work.ResultStatusId, work.ResultStatusValue);

                // Items are copied field by field, including value, limits, result, level and note
                // content and files; each gets a new id and is parented to the new work.
                foreach (var item in work.Items)
                {
                    var addItem = new WorkResultItem(GuidGenerator.Create())
                    {
                        TenantId = item.TenantId,
                        WorkResultId = workResult.Id,
                        WorkId = item.WorkId,

                        ItemId = item.ItemId,
                        ItemCode = item.ItemCode,
                        ItemKey = item.ItemKey,
                        ItemName = item.ItemName,
                        Description = item.Description,
                        IsRealtime = item.IsRealtime,
                        UnitId = item.UnitId,
                        Unit = item.Unit,
                        ProfessionalId = item.ProfessionalId,
                        ProfessionalName = item.ProfessionalName,

                        DataType = item.DataType,
                        DataTypeId = item.DataTypeId,
                        DataListId = item.DataListId,

                        Value = item.Value,
                        Minimum = item.Minimum,
                        Maximum = item.Maximum,
                        ActionType = item.ActionType,

                        SortNum = item.SortNum,
                        Remark = item.Remark,
                        ExecTime = item.ExecTime,
                        Result = item.Result,
                        ResultDisplay = item.ResultDisplay,
                        Level = item.Level,

                        NoteContent = item.NoteContent,
                        NoteFiles = item.NoteFiles,
                        NoteReminders = item.NoteReminders,

                        ExtraProperties = item.ExtraProperties,
                    };
                    workResult.Items.Add(addItem);

                }
                newWorkTaskResult.Works.Add(workResult);
            }

            // One executor row is made per id in the copy's executor list, with no begin, end or
            // finish token, so every executor starts fresh.
            foreach (var userId in newWorkTaskResult.GetExecUserIds())
            {
                var executor = new WorkExecutor(GuidGenerator.Create())
                {
                    TenantId = newWorkTaskResult.TenantId,
                    WorkTaskId = newWorkTaskResult.WorkTaskId,
                    WorkTaskResultId = newWorkTaskResult.Id,
                    ExecutorId = userId,
                    ExecutorName = null,
                    FinishType = newWorkTaskResult.FinishType,
                    FinishToken = null,
                    BeginTime = null,
                    EndTime = null,
                    Remark = null,
                };
                newWorkTaskResult.Executors.Add(executor);
            }
            // The copy is inserted before the source is updated, both saved at once, so the
            // source's RelaunchTaskId is written only after the row it points to.
            await _workTaskResultRepository.InsertAsync(newWorkTaskResult, true);

            await _workTaskResultRepository.UpdateAsync(workTaskResult, true);
            return newWorkTaskResult;
        }

        /// <summary>
        /// 生成工作结果
        /// </summary>
        /// <param name="workTask"></param>
        /// <returns></returns>
        public async Task<WorkTaskResult> CreateByWorkTaskAsync(WorkTask workTask, DateTime planBeginTime, DateTime planEndTime)
        {
            // Runs in its own unit of work so the insert and the one-time task completion commit
            // independently of the caller; one at a time, so each reads the work codes saved before.
            using (await WorkCodeLock.LockAsync())
            using (var uow = _unitOfWorkManager.Begin(requiresNew: true))
            {
                // A result with the same task and exactly equal plan begin and end times means
                // this window was already issued. The method then logs and returns null instead of
                // throwing, so callers must handle null.
                var isExisted = await _workTaskResultRepository.AnyAsync(x => x.WorkTaskId == workTask.Id && x.PlanBeginTime == planBeginTime && x.PlanEndTime == planEndTime);
                if (isExisted)
                {
                    Logger.LogInformation($"任务[{workTask.Id}][{planBeginTime}][{planEndTime}]已下发！");
                    return null;
                }
                // The snapshot for the task's current version fixes the points, works and items. A
                // missing row or empty snapshot text stops creation with a UserFriendlyException.
                var snapshot = await _workFlowSnapshotManager.GetByVersionAsync(workTask.WorkFlowId, workTask.CurrentVersion);

                if (snapshot == null || snapshot.Snapshot.IsNullOrEmpty())
                {
                    throw new Volo.Abp.UserFriendlyException($"快照不存在，流程Id[{workTask.WorkFlowId}]版本[{workTask.CurrentVersion}]");
                }

                //生成结果
                var workFlowDto = _jsonSerializer.Deserialize<WorkFlowModel>(snapshot.Snapshot);

                // TaskType and ExecDepartmentId are read with .Value, so both must be set or an
                // InvalidOperationException is thrown. Finish type and location come from the
                // snapshot rather than the task, and each result gets its own new
                // WorkInstanceIdentity.
                var workTaskResult = new WorkTaskResult(_guidGenerator.Create())
                {
                    TenantId = workTask.TenantId,
                    WorkFlowId = workTask.WorkFlowId,
                    WorkFlowName = workTask.WorkFlowName,
                    WorkTaskId = workTask.Id,
                    WorkTaskName = workTask.TaskName,
                    TaskResultName = workTask.TaskName,
                    CurrentVersion = workTask.CurrentVersion,
                    FinishType = workFlowDto.FinishType,
                    LocationId = workFlowDto.LocationId,
                    LocationName = workFlowDto.LocationName,
                    TaskType = workTask.TaskType.Value,
                    PlanBeginTime = planBeginTime,
                    PlanEndTime = planEndTime,
                    ExecDepartmentId = workTask.ExecDepartmentId.Value,
                    WorkInstanceIdentity = _guidGenerator.Create(),
                    BusinessType = workTask.BusinessType,
                    BusinessId = workTask.BusinessId,
                    BusinessCode = workTask.BusinessCode,
                    BusinessName = workTask.BusinessName,
                    Remark = workTask.Remark,
                };

                // New results start in WaitHandle status, and their executors come from the task's
                // stored executor string.
                workTaskResult.SetStatus(WorkResultStatus.WaitHandle);
                workTaskResult.SetExecUserIds(workTask.ExecUserId);
                workTaskResult.SetWorkflowKey(workFlowDto.WorkflowKey, workFlowDto.WorkflowKeyName);

                foreach (var point in workFlowDto.Points)
                {
                    // Snapshot points that repeat an id are added only once, and the first one
                    // wins.
                    if (!workTaskResult.Points.Any(x => x.WorkFlowPointId == point.Id))
                    {
                        workTaskResult.Points.Add(
                            new WorkPoint(_guidGenerator.Create())
                            {
                                WorkFlowId = workFlowDto.Id,
                                WorkTaskId = workTaskResult.WorkTaskId,
                                WorkFlowPointId = point.Id,
                                WorkTaskResultId = workTaskResult.Id,
                                PointId = point.PointId,
                                PointCode = point.PointCode,
                                PointName = point.PointName,
                                SortNum = point.SortNum,
                                Remark = point.Remark,
                            });
                    }
                }

                // Base number is read once; each work then takes base plus its 1-based position in
                // the list.
                var (head, max) = await GetWorkMaxCode(workFlowDto.BusinessType);

                foreach (var work in workFlowDto.Works)
                {
                    // E.g. head "PM05-2024" with PM05-2024-000012 the highest code gives
                    // PM05-2024-000013 for the first work, 000014 for the second. IndexOf uses
                    // equality, so equal works would share a position.
                    var workCode = head + "-" + (max + workFlowDto.Works.IndexOf(work) + 1).ToString().PadLeft(6, '0');

                    // Works start uncompleted, with the start time set to the plan begin and no
                    // executor until the check below.
                    var workResult = new WorkResult(_guidGenerator.Create())
                    {
                        WorkFlowId = workFlowDto.Id,
                        WorkFlowPointId = work.WorkFlowPointId,
                        WorkTaskId = workTaskResult.WorkTaskId,
                        WorkId = work.Id,
                        WorkCode = workCode,
                        WorkName = work.WorkName,
                        Description = work.Description,
                        StatusGroupId = work.StatusGroupId,
                        ModelType = work.ModelType,
                        ObjectId = work.ObjectId,
                        ObjectName = work.ObjectName,
                        ObjectInstanceId = work.ObjectInstanceId,
                        ObjectInstanceCode = work.ObjectInstanceCode,
                        ObjectInstanceName = work.ObjectInstanceName,

                        UnlockType = work.UnlockType,

                        ExecutorId = null,
                        ExecutorName = null,
                        StartTime = planBeginTime,
                        IsCompleted = false,
                        SortNum = work.SortNum,
                        Remark = work.Remark,

                        IsNeedTakePhoto = false,
                    }
                    .SetWorkTaskResultInfo(workTaskResult.Id, workTaskResult.WorkFlowName, workTaskResult.WorkTaskName, workTaskResult.TaskResultName, workTaskResult.CurrentVersion);

                    // The snapshot work's extra properties are copied one by one through
                    // SetProperty.
                    foreach (var prop in work.ExtraProperties)
                    {
                        workResult.SetProperty(prop.Key, prop.Value);
                    }

                    // Only Normal tasks with a non-empty executor string get a default executor,
                    // which is the first id in the list.
                    if (workTaskResult.TaskType == WorkTaskType.Normal && !string.IsNullOrEmpty(workTaskResult.ExecUserId))
                    {
                        workResult.ExecutorId = workTaskResult.GetExecUserIds().FirstOrDefault();
                    }

                    // Only items flagged IsExecute become result items; Update then fills the
                    // remaining item fields from the snapshot item.
                    foreach (var item in work.Items.Where(x => x.IsExecute).ToList())
                    {
                        var addItem = new WorkResultItem(_guidGenerator.Create())
                        {
                            WorkResultId = workResult.Id,
                            WorkId = workResult.WorkId,
                            ItemId = item.ItemId,
                            Remark = item.Remark,
                        };

                        addItem.Update(item);
                        workResult.Items.Add(addItem);
                    }

                    workTaskResult.Works.Add(workResult);
                }

                // Executor rows mirror the executor list, one per id, and each inherits the
                // result's finish type.
                foreach (var userId in workTaskResult.GetExecUserIds())
                {
                    workTaskResult.Executors.Add(
                        new WorkExecutor(_guidGenerator.Create())
                        {
                            WorkTaskId = workTaskResult.WorkTaskId,
                            WorkTaskResultId = workTaskResult.Id,
                            ExecutorId = userId,
                            ExecutorName = null,
                            FinishType = workTaskResult.FinishType,
                        });
                }
                if (workTask.DeliveryType == WorkTaskDelivery.OneTime)
                {
                    //一次性的任务生成结果后，更新任务已完成
                    workTask.Complete();
                }

                //是否为非巡检数据
                workTaskResult.SetIsNeedTakePhoto(workFlowDto);

                // The insert is flushed inside the new unit of work, and CompleteAsync commits it
                // while the lock is still held.
                var entity = await _workTaskResultRepository.InsertAsync(workTaskResult, true);
                await uow.CompleteAsync();
                return entity;
            }
        }


        /// <summary>
        /// Returns the yearly prefix and the highest number of the existing work codes under it, the
        /// base for new codes.
        /// </summary>
        private async Task<(string code, int maxIndex)> GetWorkMaxCode(string businessType)
        {
            // The prefix defaults to PM05 and becomes PM02 only for one exact business type value.
            // The year comes from the local DateTime.Now, so numbering under each year's prefix
            // starts again from 1.
            var prefix = "PM05";

            if (businessType == "过滤器更换")
                prefix = "PM02";

            var code = $"{prefix}-{DateTime.Now:yyyy}";

            // The trailing hyphen limits matches to codes under exactly this prefix and year.
            var queryable = (await _workResultRepository.GetQueryableAsync()).Where(s => s.WorkCode.StartsWith(code + "-"));
            // Sorting by length first keeps numeric order past six digits; e.g. a code ending in
            // 1000000 outranks one ending in 999999, which plain string order would put first.
            var last = await AsyncExecuter.FirstOrDefaultAsync(queryable.OrderByDescending(s => s.WorkCode.Length).ThenByDescending(s => s.WorkCode).Select(s => s.WorkCode));
            // The number is the text after the prefix and hyphen. With no prior code last is null,
            // TryParse fails and max stays 0, so the first new code ends in 000001; a non-numeric
            // suffix also gives 0.
            int.TryParse(last?.Substring(code.Length + 1), out var max);

            return (code, max);
        }

        /// <summary>
        /// 任务执行的列表统计
        /// </summary>
        /// <param name="workTaskResultIds"></param>
        /// <returns></returns>
        public async Task<List<WorkTaskResultStatForListModel>> GetStatsForListAsync(IEnumerable<Guid> workTaskResultIds)
        {
            // The key is the ids joined with commas in the given order, so the same ids in another
            // order, or with repeats, miss this entry and get a separate one.
            var cacheKey = workTaskResultIds.ToList().JoinAsString(",");
            return (await WorkTaskResultStatForListModelsCache.GetOrAddAsync(
                        cacheKey,
                        async () => new WorkTaskResultStatForListModelsCacheItem { Items = await _workTaskResultDapperRepository.GetStatsForListAsync(workTaskResultIds.ToList()) }
                    ))
                    .Items;
        }
    }
}
