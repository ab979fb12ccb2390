/*
 * Drives the task and result managers end to end: job triggers that cut a trigger interval into
 * result windows, building a result from a workflow snapshot, re-doing a result, and list
 * statistics. Every task is seeded through SopWorkApp with the shared flow, and saved state is
 * read back through Fresh scopes. WindowsAsync and At render plan windows as day and time text, so
 * each test compares the created windows with a list of expected strings in plan-begin order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SopWork.EntityFrameworkCore;
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.Works;
using Jalrinix.SopWork.WorkTasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp;
using Volo.Abp.Data;
using Xunit;

namespace Jalrinix.SopWork.Tests;

public class WorkResultManagerTests : IDisposable
{
    private readonly SopWorkApp _app = new();
    /// <summary>
    /// Eight o'clock today, the base of most windows.
    /// </summary>
    private readonly DateTime _begin = DateTime.Today.AddHours(8);

    public void Dispose() => _app.Dispose();

    private async Task<List<string>> WindowsAsync(WorkTask task) =>
        (await _app.Fresh<IWorkTaskResultRepository>().GetListAsync(workTaskId: task.Id, sorting: "PlanBeginTime"))
        .Select(x => $"{x.PlanBeginTime:dd HH:mm}-{x.PlanEndTime:dd HH:mm}").ToList();

    private static string At(DateTime begin, DateTime end) => $"{begin:dd HH:mm}-{end:dd HH:mm}";

    [Fact]
    public async Task JobTrigger_makes_one_result_per_window()
    {
        var manager = _app.Get<IWorkTaskManager>();
        var next = _begin.AddDays(1);

        // A cron with only a duration: one window from the trigger time lasting two hours.
        var byPeriod = await _app.SeedTaskAsync(SopWorkApp.Flow(), x => x.SetCron(null, null, "02:00:00"));
        await manager.JobTriggerAsync(byPeriod.Id, _begin, next);
        Assert.Equal(new[] { At(_begin, _begin.AddHours(2)) }, await WindowsAsync(byPeriod));

        // No cron: the window runs from this trigger to the next, and the task stays Pending
        // because a next trigger exists.
        var toNextTrigger = await _app.SeedTaskAsync(SopWorkApp.Flow());
        await manager.JobTriggerAsync(toNextTrigger.Id, _begin, next);
        Assert.Equal(new[] { At(_begin, next) }, await WindowsAsync(toNextTrigger));
        Assert.Equal(WorkTaskStatus.Pending, (await _app.Fresh<IWorkTaskRepository>().GetAsync(toNextTrigger.Id)).Status);

        var day = DateTime.Today;
        // Dispatched daily at midnight, running at 08:00 and 12:00 for one hour each: two windows
        // in the day.
        var byCron = await _app.SeedTaskAsync(SopWorkApp.Flow(), x => x.SetDispatchCron("0 0 0 * * ?").SetCron("0 0 8,12 * * ?", "twice", "01:00:00"));
        await manager.JobTriggerAsync(byCron.Id, day, day.AddDays(1));
        Assert.Equal(new[] { At(day.AddHours(8), day.AddHours(9)), At(day.AddHours(12), day.AddHours(13)) }, await WindowsAsync(byCron));

        // P1D with an eight-hour length cuts the day into 24 / 8 = 3 back-to-back windows.
        var byScope = await _app.SeedTaskAsync(SopWorkApp.Flow(), x => x.SetDispatchCron("0 0 0 * * ?").SetCron("P1D", "day", "08:00:00"));
        await manager.JobTriggerAsync(byScope.Id, day, day.AddDays(1));
        Assert.Equal(new[] { At(day, day.AddHours(8)), At(day.AddHours(8), day.AddHours(16)), At(day.AddHours(16), day.AddDays(1)) },
            await WindowsAsync(byScope));
    }

    [Fact]
    public async Task JobTrigger_without_a_next_trigger_completes_the_task()
    {
        var task = await _app.SeedTaskAsync(SopWorkApp.Flow());
        // No next trigger: one zero-length window at the trigger time, and the task completes.
        await _app.Get<IWorkTaskManager>().JobTriggerAsync(task.Id, _begin, null);
        Assert.Equal(new[] { At(_begin, _begin) }, await WindowsAsync(task));
        Assert.Equal(WorkTaskStatus.Completed, (await _app.Fresh<IWorkTaskRepository>().GetAsync(task.Id)).Status);
    }

    [Fact]
    public async Task CreateByWorkTask_builds_the_result_from_the_snapshot()
    {
        var manager = _app.Get<IWorkTaskResultManager>();
        var task = await _app.SeedTaskAsync(SopWorkApp.Flow());
        var result = await manager.CreateByWorkTaskAsync(task, _begin, _begin.AddHours(4));

        var saved = await _app.Fresh<IWorkTaskResultRepository>().GetAsync(result.Id);
        // A new result waits for handling and takes the task's name and remark.
        Assert.Equal((WorkResultStatus.WaitHandle, "task", "remark"), (saved.Status, saved.TaskResultName, saved.Remark));
        // The duplicated P1 collapses, leaving two points.
        Assert.Equal(new[] { "P1", "P2" }, saved.Points.Select(x => x.PointCode).OrderBy(x => x));
        var code = $"PM05-{DateTime.Now:yyyy}-";
        // The three works number 000001 to 000003 under the year's sequence.
        Assert.Equal(new[] { code + "000001", code + "000002", code + "000003" }, saved.Works.Select(x => x.WorkCode).OrderBy(x => x));
        // i2 is not executed and is left out.
        Assert.Equal(new[] { "i1", "i3" }, saved.Works.SelectMany(x => x.Items).Select(x => x.ItemCode).OrderBy(x => x));
        // Both executors from the task's list are kept, but each work is given UserA, the first.
        Assert.Equal(new[] { SopWorkApp.UserA, SopWorkApp.UserB }.OrderBy(x => x), saved.Executors.Select(x => x.ExecutorId).OrderBy(x => x));
        Assert.All(saved.Works, x => Assert.Equal(SopWorkApp.UserA, x.ExecutorId));
        Assert.Equal(SopWorkApp.Asset.ToString(), saved.Works.Single(x => x.WorkName == "w2").GetProperty<string>("assetId"));
        Assert.Equal(1, saved.Works.Count(x => x.IsNeedTakePhoto == true));

        // The same window again returns null instead of a second result.
        Assert.Null(await manager.CreateByWorkTaskAsync(task, _begin, _begin.AddHours(4)));
        var next = await manager.CreateByWorkTaskAsync(task, _begin.AddHours(4), _begin.AddHours(8));
        // The next result continues the sequence at 000004.
        Assert.Equal(code + "000004", next.Works.Min(x => x.WorkCode));
        Assert.Equal(WorkTaskStatus.Pending, (await _app.Fresh<IWorkTaskRepository>().GetAsync(task.Id)).Status);

        // Deleting the first result leaves codes 000004 to 000006; the next result starts at
        // 000007, so the freed codes 000001 to 000003 are not handed out again.
        await _app.Get<SopWorkDbContext>().WorkTaskResults.Where(x => x.Id == result.Id).ExecuteDeleteAsync();
        var afterDelete = await manager.CreateByWorkTaskAsync(task, _begin.AddHours(8), _begin.AddHours(12));
        Assert.Equal(code + "000007", afterDelete.Works.Min(x => x.WorkCode));
        // Eight results for hours 12 to 19 built in parallel from separate scopes; 8 × 3 works
        // must yield 24 distinct codes.
        var together = await Task.WhenAll(Enumerable.Range(12, 8).Select(hour => Task.Run(() =>
            _app.Fresh<IWorkTaskResultManager>().CreateByWorkTaskAsync(task, _begin.AddHours(hour), _begin.AddHours(hour + 1)))));
        Assert.Equal(24, together.SelectMany(x => x.Works).Select(x => x.WorkCode).Distinct().Count());
    }

    [Fact]
    public async Task CreateByWorkTask_one_time_filter_task_and_missing_snapshot()
    {
        var manager = _app.Get<IWorkTaskResultManager>();
        var oneTime = await _app.SeedTaskAsync(SopWorkApp.Flow("过滤器更换"), x => x.DeliveryType = WorkTaskDelivery.OneTime);
        var result = await manager.CreateByWorkTaskAsync(oneTime, _begin, _begin.AddHours(4));
        // The other business type numbers works under its own prefix, starting again at 000001.
        Assert.Equal($"PM02-{DateTime.Now:yyyy}-000001", result.Works.Min(x => x.WorkCode));
        // A one-time task completes once its result is built.
        Assert.Equal(WorkTaskStatus.Completed, (await _app.Fresh<IWorkTaskRepository>().GetAsync(oneTime.Id)).Status);

        var missing = await _app.SeedTaskAsync(SopWorkApp.Flow(), x => x.CurrentVersion = "v9");
        // The task asks for v9 but its snapshot was saved as v1, so creation fails with a message
        // naming the version.
        var error = await Assert.ThrowsAsync<UserFriendlyException>(() => manager.CreateByWorkTaskAsync(missing, _begin, _begin.AddHours(4)));
        Assert.Contains("v9", error.Message);
    }

    [Fact]
    public async Task ReDo_copies_the_result_with_new_ids_and_links_it()
    {
        var manager = _app.Get<IWorkTaskResultManager>();
        var task = await _app.SeedTaskAsync(SopWorkApp.Flow());
        var first = await manager.CreateByWorkTaskAsync(task, _begin, _begin.AddHours(4));

        var again = await manager.ReDoAsync(first.Id);
        var old = await _app.Fresh<IWorkTaskResultRepository>().GetAsync(first.Id);
        var copy = await _app.Fresh<IWorkTaskResultRepository>().GetAsync(again.Id);
        // The original points to its copy through RelaunchTaskId.
        Assert.Equal(copy.Id, old.RelaunchTaskId);
        Assert.Equal(old.Works.Select(x => x.WorkCode).OrderBy(x => x), copy.Works.Select(x => x.WorkCode).OrderBy(x => x));
        // Work codes carry over unchanged while every work id is new.
        Assert.Empty(copy.Works.Select(x => x.Id).Intersect(old.Works.Select(x => x.Id)));
        Assert.Equal(2, copy.Works.SelectMany(x => x.Items).Count());
        Assert.Equal(2, copy.Points.Count);
        Assert.Equal((old.PlanBeginTime, old.ExecUserId), (copy.PlanBeginTime, copy.ExecUserId));
        Assert.Equal(2, copy.Executors.Count);
        Assert.All(copy.Works, x => Assert.Equal(SopWorkApp.UserA, x.ExecutorId));
        // An empty executor list behaves like none: the works stay with UserA.
        Assert.All((await manager.ReDoAsync(first.Id, new List<Guid>())).Works, x => Assert.Equal(SopWorkApp.UserA, x.ExecutorId));

        var other = Guid.NewGuid();
        // A given executor replaces the executor list and each work's executor, and the remark is
        // stored.
        var byOther = await manager.ReDoAsync(first.Id, new List<Guid> { other }, remark: "again");
        Assert.Equal((other.ToString(), "again"), (byOther.ExecUserId, byOther.Remark));
        Assert.Equal(other, Assert.Single(byOther.Executors).ExecutorId);
        Assert.All(byOther.Works, x => Assert.Equal(other, x.ExecutorId));
    }

    [Fact]
    public async Task GetStatsForList_counts_works_and_stopped_devices_and_caches_them()
    {
        var manager = _app.Get<IWorkTaskResultManager>();
        var task = await _app.SeedTaskAsync(SopWorkApp.Flow());
        var a = await manager.CreateByWorkTaskAsync(task, _begin, _begin.AddHours(4));
        var b = await manager.CreateByWorkTaskAsync(task, _begin.AddHours(4), _begin.AddHours(8));
        void Stop(WorkResult work, bool executeOne)
        {
            work.IsCompleted = true;
            work.SetResultStatus(Guid.NewGuid(), "stopped");
            if (executeOne)
            {
                work.Items.First().ExecTime = DateTime.Now;
            }
        }
        Stop(a.Works.Single(x => x.WorkName == "w3"), false);
        Stop(a.Works.Single(x => x.WorkName == "w2"), false);
        // a ends with three stopped works, only w1 having an executed item.
        Stop(a.Works.Single(x => x.WorkName == "w1"), true);
        await _app.Get<IWorkTaskResultRepository>().UpdateAsync(a, true);

        string Stats(List<Jalrinix.SopWork.WorkResults.Models.WorkTaskResultStatForListModel> list) =>
            string.Join(";", list.Select(x => $"{(x.WorkTaskResultId == a.Id ? "a" : "b")}:{x.WorksCount}/{x.StopDeviceCount}"));
        // The expected 2 for a equals its two stopped works with no executed item; b has none
        // stopped.
        Assert.Equal("a:3/2;b:3/0", Stats(await manager.GetStatsForListAsync(new[] { a.Id, b.Id })));

        Stop(b.Works.Single(x => x.WorkName == "w3"), false);
        await _app.Get<IWorkTaskResultRepository>().UpdateAsync(b, true);
        // After b's w3 is stopped, asking again for the same two ids returns the earlier figures,
        // while asking for b alone gives the updated 1.
        Assert.Equal("a:3/2;b:3/0", Stats(await manager.GetStatsForListAsync(new[] { a.Id, b.Id })));
        Assert.Equal("b:3/1", Stats(await manager.GetStatsForListAsync(new[] { b.Id })));
    }
}
