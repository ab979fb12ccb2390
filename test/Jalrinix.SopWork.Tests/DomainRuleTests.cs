/*
 * Unit tests that check domain rules for work tasks, task results, work results, data lists and
 * work flows. They cover the order in which a task's required fields are checked and the job
 * events a task raises, and how result status changes raise local and distributed events. They
 * also check de-duplication in child collections and how results are sorted into completed,
 * normal, abnormal, missing and deferred. Several tests check a classification extension method
 * against the specification class of the same name. The helpers Item, Work and Result build
 * fixtures in known states that the classification tests share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SopWork.DataLists;
using Jalrinix.SopWork.PatrolModels;
using Jalrinix.SopWork.WorkFlows;
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.WorkResults.Etos;
using Jalrinix.SopWork.WorkResults.Extensions;
using Jalrinix.SopWork.WorkResults.Specifications;
using Jalrinix.SopWork.Works;
using Jalrinix.SopWork.WorkTaskResults.Etos;
using Jalrinix.SopWork.WorkTasks;
using Jalrinix.SopWork.WorkTasks.Etos;
using Volo.Abp;
using Volo.Abp.Data;
using Xunit;

namespace Jalrinix.SopWork.Tests;

public class DomainRuleTests
{
    [Fact]
    public void CheckIsCompleted_reports_each_missing_field_in_order_then_runs()
    {
        var task = new WorkTask(Guid.NewGuid());
        // Fails runs the check on the current task and compares the exception message, so each
        // call shows where the check stops; filling the field it asks for moves the failure on,
        // which fixes the check order.
        void Fails(string message) => Assert.Equal(message, Assert.Throws<UserFriendlyException>(() => task.CheckIsCompleted(true)).Message);

        Fails("请填写协作模式！");
        task.TaskType = WorkTaskType.Normal;
        Fails("请填写执行部门！");
        task.ExecDepartmentId = Guid.NewGuid();
        Fails("请填写下发模式！");
        task.DeliveryType = WorkTaskDelivery.Task;
        Fails("请填写执行时间！");
        task.PlanBeginTime = DateTime.Now;
        // A begin time alone still gives the execution-time message, so both plan times are needed
        // before the check moves on.
        Fails("请填写执行时间！");
        task.PlanEndTime = DateTime.Now.AddDays(1);
        Fails("请填写循环规则！");
        task.TimeStrategyId = Guid.NewGuid();
        Fails("请设置业务类型！");
        task.BusinessType = "巡检";
        // None of the failed checks raised an event.
        Assert.Empty(task.GetLocalEvents());

        // With every field set, the task becomes Running and raises exactly one
        // WorkTaskReCreateJobEto.
        task.CheckIsCompleted(true);
        Assert.Equal(WorkTaskStatus.Running, task.Status);
        Assert.IsType<WorkTaskReCreateJobEto>(Assert.Single(task.GetLocalEvents()));

        // SetJobId returns the task. Once a job id exists, a passing check raises
        // WorkTaskReStartJobEto carrying that id instead of the re-create event.
        task.SetJobId("job-1").CheckIsCompleted(true);
        var restart = Assert.IsType<WorkTaskReStartJobEto>(task.GetLocalEvents().Last());
        Assert.Equal("job-1", restart.JobId);

        // false puts the task in Pretreat, and after null it is still Pretreat, so only true gives
        // Running.
        task.CheckIsCompleted(false);
        Assert.Equal(WorkTaskStatus.Pretreat, task.Status);
        task.CheckIsCompleted(null);
        Assert.Equal(WorkTaskStatus.Pretreat, task.Status);
    }

    [Fact]
    public void CheckIsCompleted_task_delivery_accepts_a_dispatch_cron_and_one_time_needs_neither()
    {
        // Filled sets every checked field except TimeStrategyId, so these cases show what can take
        // the place of a cycle rule.
        WorkTask Filled(WorkTaskDelivery delivery) => new WorkTask(Guid.NewGuid())
        {
            TaskType = WorkTaskType.Normal, ExecDepartmentId = Guid.NewGuid(), DeliveryType = delivery,
            PlanBeginTime = DateTime.Now, PlanEndTime = DateTime.Now, BusinessType = "巡检"
        };

        // For Task delivery, a dispatch cron stands in for the missing time strategy and the check
        // passes.
        var byCron = Filled(WorkTaskDelivery.Task).SetDispatchCron("0 0 8 * * ?");
        byCron.CheckIsCompleted(true);
        Assert.Equal(WorkTaskStatus.Running, byCron.Status);

        var oneTime = Filled(WorkTaskDelivery.OneTime);
        oneTime.CheckIsCompleted(true);
        Assert.Equal(WorkTaskStatus.Running, oneTime.Status);
        // A one-time task passes with neither a strategy nor a cron, and raises no event at all.
        Assert.Empty(oneTime.GetLocalEvents());
    }

    [Fact]
    public void WorkTask_stop_complete_and_dispatch_cron_raise_their_events()
    {
        // The job id "j" is set before any event is raised. The events below are checked by
        // position because they pile up in the order raised.
        var task = new WorkTask(Guid.NewGuid()) { TenantId = Guid.NewGuid() }.SetJobId("j");

        task.SetDispatchCron("0 8 * * *");
        var changed = Assert.IsType<WorkTaskDispatchCronChangeEto>(Assert.Single(task.GetLocalEvents()));
        Assert.Equal(task.Id, changed.WorkTaskId);
        Assert.Equal("0 8 * * *", task.DispatchCron);

        task.Stop();
        Assert.Equal(WorkTaskStatus.Stop, task.Status);
        // Stop adds the second event, which carries the job id set at the start.
        Assert.Equal("j", Assert.IsType<WorkTaskStopEto>(task.GetLocalEvents()[1]).JobId);

        task.Complete();
        Assert.Equal(WorkTaskStatus.Completed, task.Status);
        var complete = Assert.IsType<WorkTaskCompleteEto>(task.GetLocalEvents()[2]);
        // Comparing tuples checks tenant, task id and job id in one assert.
        Assert.Equal((task.TenantId, task.Id, "j"), (complete.TenantId, complete.WorkTaskId, complete.JobId));
    }

    [Fact]
    public void WorkTaskResult_status_changes_and_their_events()
    {
        var result = new WorkTaskResult(Guid.NewGuid());
        // Setting the same status twice raises a single status-change event.
        result.SetStatus(WorkResultStatus.WaitAudit).SetStatus(WorkResultStatus.WaitAudit);
        Assert.True(result.IsWaitAudit());
        Assert.Equal(WorkResultStatus.WaitAudit, Assert.IsType<WorkTaskResultStatusChangedEventData>(Assert.Single(result.GetLocalEvents())).NewStatus);

        result.Complete();
        Assert.Equal(WorkResultStatus.Approved, result.Status);
        // Complete gives Approved, not Completed, and is the first call here to raise a
        // distributed event.
        Assert.Equal(result.Id, Assert.IsType<WorkTaskResultCompleteEto>(Assert.Single(result.GetDistributedEvents())).WorkTaskResultId);

        result.Close("closed");
        Assert.Equal((WorkResultStatus.Closed, "closed"), (result.Status, result.Remark));
        // Close sets the status and remark but adds no distributed event.
        Assert.Single(result.GetDistributedEvents());

        var users = new List<Guid> { Guid.NewGuid() };
        // Reject is accepted after Close. Both calls, the second with default arguments, add a
        // distributed event, making 3 together with the complete event.
        result.Reject(false, users, remark: "again");
        result.Reject();
        Assert.Equal(WorkResultStatus.Rejected, result.Status);
        Assert.Equal(3, result.GetDistributedEvents().Count);
        // Index 1 is the first reject, so it holds the Redo flag, user ids and remark passed to
        // it.
        var reject = Assert.IsType<WorkTaskResultRejectEto>(result.GetDistributedEvents()[1]);
        Assert.Equal((false, users, "again"), (reject.Redo, reject.ExecUserIds, reject.Remark));
        // The 4 local events fit one per status that actually changed: WaitAudit, Approved,
        // Closed, Rejected. The repeated Rejected, like the repeated WaitAudit, adds none.
        Assert.Equal(4, result.GetLocalEvents().Count);
    }

    [Fact]
    public void WorkTaskResult_exec_user_ids_and_executors()
    {
        var result = new WorkTaskResult(Guid.NewGuid());
        Assert.Empty(result.GetExecUserIds());
        // Blank text gives no ids. In "a,,b," the empty pieces are dropped, leaving exactly a then
        // b.
        result.SetExecUserIds("  ");
        Assert.Empty(result.GetExecUserIds());
        var (a, b) = (Guid.NewGuid(), Guid.NewGuid());
        result.SetExecUserIds($"{a},,{b},");
        Assert.Equal(new[] { a, b }, result.GetExecUserIds());

        // Executors are kept unique by ExecutorId. The second executor with id a is dropped and
        // the first one's name stays, so three adds leave two.
        result.AddExecutor(new WorkExecutor(Guid.NewGuid()) { ExecutorId = a, ExecutorName = "first" });
        result.AddExecutor(new WorkExecutor(Guid.NewGuid()) { ExecutorId = a, ExecutorName = "second" });
        result.AddExecutor(new WorkExecutor(Guid.NewGuid()) { ExecutorId = b });
        Assert.Equal(2, result.Executors.Count);
        Assert.Equal("first", result.Executors.First().ExecutorName);
    }

    [Fact]
    public void DataList_items_and_usage_count()
    {
        var list = new DataList(Guid.NewGuid(), "levels");
        // A name already present is ignored whichever overload adds it, so "high" keeps 1, not 2.
        list.AddItem("high", "1").AddItem(new NameValue("high", "2")).AddItem(new NameValue("low", "3"));
        Assert.Equal(new[] { "high:1", "low:3" }, list.Items.Select(x => $"{x.Name}:{x.Value}"));
        // An item's keys are its list id and then its name.
        Assert.Equal(new object[] { list.Id, "low" }, list.Items.Last().GetKeys());
        // Removing a missing name does nothing and still returns the list.
        list.RemoveItem("high").RemoveItem("none");
        Assert.Equal("low", Assert.Single(list.Items).Name);

        // UsageCount stops at zero: 2 − 1 = 1, taking 5 from 1 gives 0, and taking 1 from 0 leaves
        // 0.
        list.IncreaseUsageCount(2);
        list.DecreaseUsageCount();
        Assert.Equal(1, list.UsageCount);
        list.DecreaseUsageCount(5);
        Assert.Equal(0, list.UsageCount);
        list.DecreaseUsageCount();
        Assert.Equal(0, list.UsageCount);
    }

    [Fact]
    public void WorkFlow_tags_once_and_alarm_rules_merged_by_type()
    {
        var flow = new WorkFlow(Guid.NewGuid(), null, null, "flow", null, Guid.NewGuid(), "dept", null, "key", null, null, 1, null);
        var tagId = Guid.NewGuid();
        // The same tag id added twice leaves one tag.
        flow.AddTag(tagId).AddTag(tagId);
        Assert.Equal(tagId, Assert.Single(flow.Tags).TagId);

        var alarm = new WorkFlowAlarm(Guid.NewGuid(), default, DateTime.Today, Guid.NewGuid());
        // The two rule types are made by casting; the test needs only that they differ.
        var (typeA, typeB) = ((WorkFlowAlarmRuleType)1, (WorkFlowAlarmRuleType)2);
        alarm.AddRule(new WorkFlowAlarmRule(alarm.Id, typeA, 10));
        flow.AddWorkFlowAlarm(alarm.Id, alarm);
        var user = Guid.NewGuid();
        // The update merges rules by type. Type A changes from 10 to 20 in place, type B is
        // appended with 30, and the alarm's begin time and user are replaced.
        flow.UpdateWorkFlowAlarm(default, DateTime.Today.AddDays(1), user,
            new List<WorkFlowAlarmRule> { new(alarm.Id, typeA, 20), new(alarm.Id, typeB, 30) });

        Assert.Equal((DateTime.Today.AddDays(1), user), (alarm.BeingTime, alarm.AlarmUserId));
        Assert.Equal(new[] { (typeA, 20), (typeB, 30) }, alarm.Rules.Select(x => (x.WorkFlowAlarmRuleType, x.Value)));
    }

    [Fact]
    public void WorkResult_work_orders_event_push_and_work_asset_id()
    {
        var work = new WorkResult(Guid.NewGuid());
        // Work order codes are de-duplicated by exact text. The second "WO-1" is dropped, but
        // "wo-1" differs in case and is added.
        work.LinkWorkOrder("WO-1");
        work.LinkWorkOrder("WO-1");
        work.LinkWorkOrder("wo-1");
        Assert.Equal(new[] { "WO-1", "wo-1" }, work.WorkOrderRecords.Select(x => x.WorkOrderCode));
        Assert.All(work.WorkOrderRecords, x => Assert.Equal(work.Id, x.WorkResultId));

        Assert.False(work.IsEventPushed);
        var pusher = Guid.NewGuid();
        work.SetEventPushRecord("EV-1", pusher);
        Assert.True(work.IsEventPushed);
        Assert.Equal(("EV-1", pusher), (work.EventCode, work.EventPusher));

        // Under the ASSETS model, SetAssetId throws without an id and stores the id as the string
        // extra property "assetId". A work with no model set accepts the call without an id and
        // stores nothing.
        var asset = new Work(Guid.NewGuid()).SetModel(PatrolModelType.ASSETS, null);
        Assert.Equal("资产Id不能为空！", Assert.Throws<UserFriendlyException>(() => asset.SetAssetId()).Message);
        var assetId = Guid.NewGuid();
        Assert.Equal(assetId.ToString(), asset.SetAssetId(assetId).GetProperty<string>("assetId"));
        Assert.Empty(new Work(Guid.NewGuid()).SetAssetId().ExtraProperties);
    }

    /// <summary>
    /// Item(null) has no ExecTime and Level 3. Any other level gets that level and an ExecTime of
    /// now.
    /// </summary>
    private static WorkResultItem Item(int? level) => new(Guid.NewGuid()) { ExecTime = level.HasValue ? DateTime.Now : null, Level = level ?? 3 };

    private static WorkResult Work(bool completed, params WorkResultItem[] items) =>
        new(Guid.NewGuid()) { IsCompleted = completed, FinishTime = completed ? DateTime.Now : null, Items = items.ToList() };

    /// <summary>
    /// PlanEndTime an hour ahead leaves each result open and in time, which the deferral test shows
    /// is not deferred. The status is applied last, and SetStatus returns the result.
    /// </summary>
    private static WorkTaskResult Result(WorkResultStatus status, params WorkResult[] works)
    {
        var result = new WorkTaskResult(Guid.NewGuid()) { PlanEndTime = DateTime.Now.AddHours(1) };
        foreach (var work in works)
        {
            result.Works.Add(work);
        }
        return result.SetStatus(status);
    }

    [Fact]
    public void Item_and_work_classification_agree_with_their_specifications()
    {
        // Once executed, levels 5 and 0 count as normal and level 2 as abnormal. The unexecuted
        // item is in none of these lists, and the specification marks only level 2.
        var (unexecuted, normal5, normal0, abnormal) = (Item(null), Item(5), Item(0), Item(2));
        Assert.Equal(new[] { normal5, normal0, abnormal }, new List<WorkResultItem> { unexecuted, normal5, normal0, abnormal }.Complete());
        Assert.Equal(new[] { normal5, normal0 }, new List<WorkResultItem> { unexecuted, normal5, normal0, abnormal }.Normal());
        Assert.Equal(new[] { abnormal }, new List<WorkResultItem> { unexecuted, normal5, normal0, abnormal }.Abnormal());
        var spec = new IsAbnormalResultSpecification();
        Assert.Equal(new[] { false, false, false, true }, new[] { unexecuted, normal5, normal0, abnormal }.Select(spec.IsSatisfiedBy));

        var running = Guid.NewGuid();
        var open = Work(false, Item(2));
        var allNormal = Work(true, Item(5));
        var empty = Work(true);
        var withAbnormal = Work(true, Item(5), Item(2));
        var partlyMissed = Work(true, Item(5), Item(null));
        var allMissed = Work(true, Item(null));
        var stopped = Work(true, Item(null));
        // stopped matches allMissed except for this result status.
        stopped.SetResultStatus(Guid.NewGuid(), "stopped");
        var works = new List<WorkResult> { open, allNormal, empty, withAbnormal, partlyMissed, allMissed, stopped };

        // Only the open work is not complete; the other six, stopped included, are complete.
        Assert.Equal(new[] { open }, works.NotComplete());
        Assert.Equal(6, works.Complete().Count);
        // A completed work with no items counts as normal. One unexecuted item keeps partlyMissed
        // out.
        Assert.Equal(new[] { allNormal, empty }, works.Normal());
        Assert.Equal(new[] { withAbnormal }, works.Abnormal());
        // stopped is left out even though its only item is unexecuted and its status id is not in
        // the list passed. GetMissingItemResult likewise gives it nothing, while partlyMissed has
        // exactly one missing item.
        Assert.Equal(new[] { partlyMissed, allMissed }, works.Missing(new List<Guid> { running }));
        Assert.Single(partlyMissed.GetMissingItemResult(new List<Guid>()));
        Assert.Empty(stopped.GetMissingItemResult(new List<Guid>()));
        // IsRunningStatus is true when the work's status id is in the list given.
        Assert.True(stopped.IsRunningStatus(new List<Guid> { stopped.ResultStatusId.Value }));

        var missingSpec = new WorkResultIsMissingSpecification(new List<Guid> { running });
        // The specification picks a different set from Missing: the item-less work and allMissed,
        // but not partlyMissed.
        Assert.Equal(new[] { empty, allMissed }, works.Where(missingSpec.IsSatisfiedBy));
    }

    [Fact]
    public void Task_result_classification_agrees_with_their_specifications()
    {
        var completed = Result(WorkResultStatus.Completed, Work(true, Item(5)));
        var deviation = Result(WorkResultStatus.CompletedWithDeviation, Work(true, Item(2)));
        var signed = Result(WorkResultStatus.Signed, Work(true, Item(null)));
        var unStart = Result(WorkResultStatus.UnStart);
        var inProcess = Result(WorkResultStatus.InProcess);
        var waitAudit = Result(WorkResultStatus.WaitAudit);
        var all = new List<WorkTaskResult> { completed, deviation, signed, unStart, inProcess, waitAudit };
        var noRunning = new List<Guid>();

        // Completed, CompletedWithDeviation and Signed count as completed, and UnStart and
        // InProcess as not completed. WaitAudit is in neither list.
        Assert.Equal(new[] { completed, deviation, signed }, all.Completed());
        Assert.Equal(new[] { unStart, inProcess }, all.NotCompleted());
        Assert.Equal(all.Completed(), all.Where(new WorkTaskResultIsCompletedSpecification().IsSatisfiedBy));
        Assert.Equal(all.NotCompleted(), all.Where(new WorkTaskResultNotCompletedSpecification().IsSatisfiedBy));
        // Among completed results, a level 2 item makes the result abnormal, and an unexecuted
        // item makes it missing rather than normal.
        Assert.Equal(new[] { completed }, all.Normal());
        Assert.Equal(new[] { deviation }, all.Abnormal());
        Assert.Equal(new[] { signed }, all.Missing(noRunning));
        Assert.Equal(new[] { signed }, all.Where(new WorkTaskResultIsMissingSpecification(noRunning).IsSatisfiedBy));
        // NotMissing takes every result that IsMissing rejects, including results with no works.
        Assert.Equal(new[] { completed, deviation, unStart, inProcess, waitAudit },
            all.Where(new WorkTaskResultNotMissingSpecification(noRunning).IsSatisfiedBy));

        var state = new WorkTaskResultStateSpecification(WorkResultStatus.Signed, new List<Guid>());
        Assert.Equal(new[] { signed }, all.Where(state.IsSatisfiedBy));
        var instance = Guid.NewGuid();
        waitAudit.SetWorkflowInstance(instance.ToString(), "audit");
        // With InProcess the match goes by workflow instance id. waitAudit matches once its id is
        // in the list, and with an empty list nothing matches, not even the InProcess result.
        Assert.Equal(new[] { waitAudit }, all.Where(new WorkTaskResultStateSpecification(WorkResultStatus.InProcess, new List<Guid> { instance }).IsSatisfiedBy));
        Assert.DoesNotContain(all, new WorkTaskResultStateSpecification(WorkResultStatus.InProcess, new List<Guid>()).IsSatisfiedBy);
        // A null status matches all six results.
        Assert.Equal(6, all.Count(new WorkTaskResultStateSpecification(null, new List<Guid>()).IsSatisfiedBy));
    }

    [Fact]
    public void Deferred_rules_and_specifications()
    {
        var now = DateTime.Now;
        var lateFinish = new WorkTaskResult(Guid.NewGuid()) { PlanEndTime = now.AddHours(-2), EndTime = now.AddHours(-1) };
        var onTimeFinish = new WorkTaskResult(Guid.NewGuid()) { PlanEndTime = now.AddHours(-2), EndTime = now.AddHours(-2) };
        var overdueOpen = new WorkTaskResult(Guid.NewGuid()) { PlanEndTime = DateTime.Now.AddHours(-1) };
        var openInTime = new WorkTaskResult(Guid.NewGuid()) { PlanEndTime = DateTime.Now.AddHours(1) };
        var noPlan = new WorkTaskResult(Guid.NewGuid());
        // lateFinish ended an hour after its plan end and onTimeFinish exactly at it. overdueOpen
        // is open past its plan end, openInTime is open with an hour left, and noPlan has no plan
        // end.
        var all = new List<WorkTaskResult> { lateFinish, onTimeFinish, overdueOpen, openInTime, noPlan };

        // A late finish or an open result past its plan end is deferred, while finishing exactly
        // at the plan end is not. noPlan is in neither list.
        Assert.Equal(new[] { lateFinish, overdueOpen }, all.Deferred());
        Assert.Equal(new[] { onTimeFinish, openInTime }, all.NotDeferred());
        Assert.Equal(all.Deferred(), all.Where(new WorkTaskResultDeferredSpecification().IsSatisfiedBy));
        Assert.Equal(all.NotDeferred(), all.Where(new WorkTaskResultNotDeferredSpecification().IsSatisfiedBy));
        Assert.Equal(all.Deferred(), all.Where(new WorkTaskResultIsDeferredSpecification(DateTime.Now, true).IsSatisfiedBy));
        Assert.Equal(all.NotDeferred(), all.Where(new WorkTaskResultIsDeferredSpecification(DateTime.Now, false).IsSatisfiedBy));
        // Without the flag, the specification takes all five results, noPlan included.
        Assert.Equal(5, all.Count(new WorkTaskResultIsDeferredSpecification(DateTime.Now).IsSatisfiedBy));
        // A reference time 2 hours ahead makes openInTime deferred, because its plan end at now +
        // 1 h falls before it. onTimeFinish still does not count as deferred.
        Assert.Equal(new[] { lateFinish, overdueOpen, openInTime },
            all.Where(new WorkTaskResultIsDeferredSpecification(DateTime.Now.AddHours(2), true).IsSatisfiedBy));
    }

    /// <summary>
    /// Cases: 7 × 0.3 = 2.1 marks 2 works; 3 × 1 marks all 3; 3 × 2 = 6 is capped at the 3 works
    /// there are; with no frequency, none are marked.
    /// </summary>
    [Theory]
    [InlineData(null, 7, 0)]
    [InlineData("0.3", 7, 2)]
    [InlineData("1", 3, 3)]
    [InlineData("2", 3, 3)]
    public async Task SetIsNeedTakePhoto_marks_floor_of_works_times_frequency(string? frequency, int works, int marked)
    {
        var flow = new WorkFlowModel();
        if (frequency != null)
        {
            flow.SetProperty("PhotoFrequency", frequency);
        }
        var result = Result(WorkResultStatus.WaitHandle, Enumerable.Range(0, works).Select(_ => Work(false)).ToArray());
        // The async method's culture goes back to the caller's when it returns.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // Under de-DE the dot is a group separator, so a current-culture parse would read "0.3" as
        // 3. Expecting 2 marks therefore shows the frequency is read independently of culture.
        // Task.Run runs under de-DE because the culture flows with the execution context, and
        // WaitAsync fails the test after 10 seconds rather than letting it hang.
        await Task.Run(() => result.SetIsNeedTakePhoto(flow)).WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(marked, result.Works.Count(x => x.IsNeedTakePhoto == true));
    }
}
