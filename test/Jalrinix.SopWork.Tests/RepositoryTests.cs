/*
 * Checks repository queries for task results, work results, items, statistics, tags and flow
 * snapshots against data built through the real managers. SeedResultsAsync creates two results
 * from two tasks, then edits their status, times and levels so each filter flag separates them;
 * queries mostly go through a Fresh scope so only saved state counts. Names turns a result list
 * into an ordered string of alpha and beta, letting one assertion check both membership and order.
 * The Dapper test feeds the same filter rows to both audit-list implementations and expects
 * identical lists and counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.SopWork.EntityFrameworkCore;
using Jalrinix.SopWork.Tagging;
using Jalrinix.SopWork.WorkFlows;
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.WorkTasks;
using Xunit;

namespace Jalrinix.SopWork.Tests;

/// <summary>
/// Two task results: "alpha" two days ago, completed late with one abnormal item; "beta" in ten
/// days, in process, for filter changes, with one work completed and nothing executed (missing).
/// </summary>
public class RepositoryTests : IDisposable
{
    private readonly SopWorkApp _app = new();
    /// <summary>
    /// Set by SeedResultsAsync; any test that reads them must seed first.
    /// </summary>
    private WorkTask _alphaTask, _betaTask;
    private WorkTaskResult _alpha, _beta;

    public void Dispose() => _app.Dispose();

    /// <summary>
    /// Alpha's window runs from midnight two days ago to 04:00 and it ends at 05:00, one hour after
    /// its plan end; beta's window is ten to eleven days ahead. Each task gets its own random
    /// department id from SeedTaskAsync, which the orgIds filters rely on.
    /// </summary>
    private async Task SeedResultsAsync()
    {
        var manager = _app.Get<IWorkTaskResultManager>();
        _alphaTask = await _app.SeedTaskAsync(SopWorkApp.Flow(), x => x.TaskName = "alpha");
        // Beta's flow uses the second business type, which also puts its work codes under the PM02
        // prefix instead of PM05.
        _betaTask = await _app.SeedTaskAsync(SopWorkApp.Flow("过滤器更换"), x => x.TaskName = "beta");
        var start = DateTime.Today.AddDays(-2);
        _alpha = await manager.CreateByWorkTaskAsync(_alphaTask, start, start.AddHours(4));
        _beta = await manager.CreateByWorkTaskAsync(_betaTask, DateTime.Today.AddDays(10), DateTime.Today.AddDays(11));

        _alpha.SetStatus(WorkResultStatus.Completed).EndTime = start.AddHours(5);
        foreach (var work in _alpha.Works)
        {
            work.IsCompleted = true;
            work.FinishTime = start.AddHours(5);
            // Only i1 and i3 reach a result (i2 is not executed), so alpha ends with i1 at level 2
            // and i3 at level 5, both executed an hour after the window opens.
            foreach (var item in work.Items)
            {
                (item.ExecTime, item.Level) = (start.AddHours(1), item.ItemCode == "i1" ? 2 : 5);
            }
        }
        // Alpha: every work completed at 05:00 and w3 given a result status; beta: only w3
        // completed and none of its items executed.
        _alpha.Works.Single(x => x.WorkName == "w3").SetResultStatus(Guid.NewGuid(), "done");
        // SetStatus returns the result, so beta's status and its w3 completion are set in one
        // chain.
        _beta.SetStatus(WorkResultStatus.InProcess).Works.Single(x => x.WorkName == "w3").IsCompleted = true;
        // Saved immediately so the edits are in the database before any Fresh query runs.
        await _app.Get<IWorkTaskResultRepository>().UpdateAsync(_alpha, true);
        await _app.Get<IWorkTaskResultRepository>().UpdateAsync(_beta, true);
    }

    /// <summary>
    /// Keeps the repository's order, so "beta,alpha" asserts order as well as membership; any other
    /// id shows as ?.
    /// </summary>
    private string Names(IEnumerable<WorkTaskResult> results) => string.Join(",", results.Select(x => x.Id == _alpha.Id ? "alpha" : x.Id == _beta.Id ? "beta" : "?"));

    [Fact]
    public async Task WorkTaskResultRepository_filters()
    {
        await SeedResultsAsync();
        var repository = _app.Fresh<IWorkTaskResultRepository>();
        // Runs one query on the fresh repository and renders its results through Names.
        async Task<string> List(Func<IWorkTaskResultRepository, Task<List<WorkTaskResult>>> query) => Names(await query(repository));

        // With no filter both come back, beta first.
        Assert.Equal("beta,alpha", await List(x => x.GetListAsync()));
        // Filter text matches alpha's result name, which is taken from its task name.
        Assert.Equal("alpha", await List(x => x.GetListAsync(filter: "alp")));
        Assert.Equal("beta", await List(x => x.GetListAsync(businessType: "过滤器更换")));
        // Only alpha was set to Completed.
        Assert.Equal("alpha", await List(x => x.GetListAsync(statuses: new() { WorkResultStatus.Completed })));
        Assert.Equal("alpha", await List(x => x.GetListAsync(isAbnormal: true)));
        Assert.Equal("beta", await List(x => x.GetListAsync(isAbnormal: false)));
        // Missing picks beta, which has no executed item; alpha's items were all executed.
        Assert.Equal("beta", await List(x => x.GetListAsync(isMissing: true)));
        Assert.Equal("alpha", await List(x => x.GetListAsync(isMissing: false)));
        // Deferred picks alpha, which ended an hour after its plan end; beta was never given an
        // end time in the seed.
        Assert.Equal("alpha", await List(x => x.GetListAsync(isDeferred: true)));
        Assert.Equal("beta", await List(x => x.GetListAsync(isDeferred: false)));
        // Both calls use beta's department: its plan begins after today so the begin bound keeps
        // it, but its plan ends eleven days ahead so an end bound of today drops it.
        Assert.Equal("beta", await List(x => x.GetListAsync(planBeginTime: DateTime.Today, orgIds: new() { _betaTask.ExecDepartmentId.Value })));
        Assert.Equal("", await List(x => x.GetListAsync(planEndTime: DateTime.Today, orgIds: new() { _betaTask.ExecDepartmentId.Value })));
        // An end bound of today keeps alpha, whose times all lie two days back.
        Assert.Equal("alpha", await List(x => x.GetListAsync(endTime: DateTime.Today, workTaskId: _alphaTask.Id)));
        // Both tasks list UserA and UserB as executors, so the user filters keep both, as does a
        // downBeginTime an hour back.
        Assert.Equal("beta,alpha", await List(x => x.GetListAsync(executorId: SopWorkApp.UserA, canExecutorId: SopWorkApp.UserB, downBeginTime: DateTime.Now.AddHours(-1))));
        Assert.Equal("", await List(x => x.GetListAsync(executorId: Guid.NewGuid())));
        // A downEndTime an hour back keeps neither result.
        Assert.Equal("", await List(x => x.GetListAsync(downEndTime: DateTime.Now.AddHours(-1))));
        // Sorting by plan begin puts alpha, two days back, before beta; taking one or skipping one
        // splits them.
        Assert.Equal("alpha", await List(x => x.GetListAsync(sorting: "PlanBeginTime", maxResultCount: 1)));
        Assert.Equal("beta", await List(x => x.GetListAsync(sorting: "PlanBeginTime", skipCount: 1)));
        Assert.Equal("beta", await List(x => x.GetListAsync(ids: new() { _beta.Id }, workInstanceIdentity: _beta.WorkInstanceIdentity)));
        // A new scope is needed: the shared repository already tracks beta's works from earlier
        // queries, and EF Core would attach them to the result even without details.
        Assert.Empty((await _app.Fresh<IWorkTaskResultRepository>().GetListAsync(ids: new() { _beta.Id }, includeDetails: false)).Single().Works);
        // With details the result carries all three works, w3 included although it has no items.
        Assert.Equal(3, (await repository.GetListAsync(ids: new() { _beta.Id })).Single().Works.Count);
        // Abnormal and name filters combine, leaving alpha alone.
        Assert.Equal(1, await repository.GetCountAsync(isAbnormal: true, taskResultName: "alpha"));

        // UserB is an executor of both results; deferred narrows the audit list to alpha.
        Assert.Equal("alpha", await List(x => x.GetListForAuditListAsync(userIds: new() { SopWorkApp.UserB }, isDeferred: true)));
        Assert.Equal("beta", await List(x => x.GetListForAuditListAsync(organizationUnitIds: new() { _betaTask.ExecDepartmentId.Value })));
        // Positional call; the text "a" occurs in both alpha and beta, so the count is 2.
        Assert.Equal(2, await repository.GetCountForAuditListAsync("a", null, null, null, null, null, null, null, null, null, null, null, CancellationToken.None));
        // The status filter takes integer values of WorkResultStatus; only beta is InProcess.
        Assert.Equal(1, await repository.GetCountForAuditListAsync(status: new() { (int)WorkResultStatus.InProcess }));
        Assert.Equal(1, await repository.GetCountForAuditListAsync(ids: new() { _alpha.Id }, isMissing: false));
    }

    [Fact]
    public async Task Dapper_audit_list_and_count_agree_with_the_repository()
    {
        await SeedResultsAsync();
        var ef = _app.Fresh<IWorkTaskResultRepository>();
        var dapper = _app.Fresh<IWorkTaskResultDapperRepository>();
        // Each row is one combination of audit filters; the same values go positionally to both
        // implementations, with the two unused arguments left null.
        var filters = new (string? Filter, string? BusinessType, Guid? WorkFlowId, List<Guid>? Orgs, List<Guid>? Users, DateTime? PlanBegin, DateTime? End, bool? Abnormal, bool? Missing, bool? Deferred)[]
        {
            (null, null, null, null, null, null, null, null, null, null),
            ("bet", null, null, null, null, null, null, null, null, null),
            (null, "过滤器更换", null, null, null, null, null, null, null, null),
            (null, null, _alphaTask.WorkFlowId, new() { _alphaTask.ExecDepartmentId.Value }, new() { SopWorkApp.UserA }, null, null, null, null, null),
            (null, null, null, null, new() { Guid.NewGuid() }, null, null, null, null, null),
            (null, null, null, null, null, DateTime.Today, DateTime.Today, null, null, null),
            (null, null, null, null, null, null, null, true, null, null),
            (null, null, null, null, null, null, null, false, true, null),
            (null, null, null, null, null, null, null, null, false, true),
            (null, null, null, null, null, null, null, null, null, false),
        };
        var matched = new List<string>();
        foreach (var f in filters)
        {
            // The EF result is the reference; Dapper must return the same ids in the same order
            // and the same count.
            var expected = Names(await ef.GetListForAuditListAsync(f.Filter, f.BusinessType, f.WorkFlowId, f.Orgs, f.Users, f.PlanBegin, null, null, f.End, f.Abnormal, f.Missing, f.Deferred));
            Assert.Equal(expected, Names(await dapper.GetListForAuditListAsync(f.Filter, f.BusinessType, f.WorkFlowId, f.Orgs, f.Users, f.PlanBegin, null, null, f.End, f.Abnormal, f.Missing, f.Deferred)));
            Assert.Equal(await ef.GetCountForAuditListAsync(f.Filter, f.BusinessType, f.WorkFlowId, f.Orgs, f.Users, f.PlanBegin, null, null, f.End, f.Abnormal, f.Missing, f.Deferred, CancellationToken.None),
                await dapper.GetCountForAuditListAsync(f.Filter, f.BusinessType, f.WorkFlowId, f.Orgs, f.Users, f.PlanBegin, null, null, f.End, f.Abnormal, f.Missing, f.Deferred));
            matched.Add(expected);
        }
        // Per row: everything; text bet; beta's business type; alpha's flow, department and UserA;
        // an unknown user matches nothing; alpha fails the today begin bound and beta the today
        // end bound; abnormal is alpha; not abnormal and missing is beta; not missing and deferred
        // is alpha; not deferred is beta.
        Assert.Equal(new[] { "beta,alpha", "beta", "beta", "alpha", "", "", "alpha", "beta", "alpha", "beta" }, matched);
        // Sorting and paging apply in the Dapper query too: the earliest plan begin, alpha, comes
        // first.
        Assert.Equal("alpha", Names(await dapper.GetListForAuditListAsync(sorting: "PlanBeginTime", maxResultCount: 1, includeDetails: false)));
        Assert.Equal("", Names(await dapper.GetListForAuditListAsync(ids: new() { Guid.NewGuid() })));
        var status = new List<int> { (int)WorkResultStatus.Completed };
        Assert.Equal(await ef.GetCountForAuditListAsync(status: status, ids: new() { _alpha.Id }), await dapper.GetCountForAuditListAsync(status: status, ids: new() { _alpha.Id }));
        // Beta isn't Completed, so this status and beta's id together count zero.
        Assert.Equal(0, await dapper.GetCountForAuditListAsync(status: status, ids: new() { _beta.Id }));
    }

    [Fact]
    public async Task WorkResultRepository_filters_and_models()
    {
        await SeedResultsAsync();
        var repository = _app.Fresh<IWorkResultRepository>();
        // Wraps the long positional GetListAsync, passing only the filters these assertions vary,
        // skip 0 and no effective page limit.
        Task<List<WorkResult>> List(Guid? workTaskResultId = null, Guid? executorId = null, bool? isCompleted = null, DateTime? beginTime = null,
            DateTime? endTime = null, string keyWords = null, string? businessType = null, List<Guid>? assetIds = null, string? sorting = null, int max = int.MaxValue) =>
            repository.GetListAsync(null, null, null, null, workTaskResultId, null, null, null, null, null, executorId, null, isCompleted, beginTime, endTime,
                keyWords, businessType, assetIds, sorting, 0, max);

        // Three works per result: w1, w2 and w3.
        Assert.Equal(3, (await List(workTaskResultId: _alpha.Id)).Count);
        Assert.Equal(new[] { _alpha.Id, _beta.Id }.OrderBy(x => x), (await List(keyWords: "w2")).Select(x => x.WorkTaskResultId).OrderBy(x => x));
        Assert.All(await List(businessType: "过滤器更换"), x => Assert.Equal(_beta.Id, x.WorkTaskResultId));
        // Only w2 carries the assetId extra property and each result has one w2, so 2.
        Assert.Equal(2, (await List(assetIds: new() { SopWorkApp.Asset })).Count);
        Assert.Empty(await List(assetIds: new() { Guid.NewGuid() }));
        // Alpha's three completed works plus beta's w3 make 4.
        Assert.Equal(4, (await List(isCompleted: true)).Count);
        // Every work is assigned UserA, so all 6 match.
        Assert.Equal(6, (await List(executorId: SopWorkApp.UserA)).Count);
        // Today as either bound splits the six works three and three.
        Assert.Equal(3, (await List(beginTime: DateTime.Today)).Count);
        Assert.Equal(3, (await List(endTime: DateTime.Today)).Count);
        // Codes compare as text, so alpha's PM05 codes sort above beta's PM02 codes and the first
        // in descending order is alpha's 000003.
        Assert.Equal($"PM05-{DateTime.Now:yyyy}-000003", (await List(sorting: "WorkCode desc", max: 1)).Single().WorkCode);
        // Beta with isCompleted true leaves only its w3.
        Assert.Equal(1, await repository.GetCountAsync(null, null, null, null, _beta.Id, null, null, null, null, null, null, null, true, null, null, null));

        // Each model pairs a work result with its parent task result; Today as the second argument
        // keeps three of the six.
        var models = await repository.GetListModelsAsync(null, DateTime.Today, null);
        Assert.Equal(3, models.Count);
        Assert.All(models, x => Assert.Equal(x.WorkResult.WorkTaskResultId, x.WorkTaskResult.Id));
        Assert.Equal(6, await repository.GetCountModelsAsync(null, null, null));
        // An unknown id matches nothing even with a date bound.
        Assert.Equal(0, await repository.GetCountModelsAsync(Guid.NewGuid(), null, DateTime.Today));
    }

    [Fact]
    public async Task WorkResultItemRepository_item_results_by_time_department_and_level()
    {
        await SeedResultsAsync();
        var repository = _app.Fresh<IWorkResultItemRepository>();
        // Alpha's executed items lie two days back; its department and level 2 leave only i1.
        var item = Assert.Single(await repository.GetWorkItemResultModelAsync(DateTime.Today.AddDays(-3), DateTime.Today, _alphaTask.ExecDepartmentId, new() { 2 }));
        Assert.Equal(("i1", _alpha.Id), (item.WorkResultItem.ItemCode, item.WorkTaskResult.Id));
        // Only alpha's two items fall before today; beta's unexecuted items are left out once a
        // time bound is given.
        Assert.Equal(2, (await repository.GetWorkItemResultModelAsync(null, DateTime.Today, null, null)).Count);
        // A lower bound of today excludes alpha's executions two days back and beta's unexecuted
        // items.
        Assert.Empty(await repository.GetWorkItemResultModelAsync(DateTime.Today, null, null, null));
        // With no time bounds, beta's department gives its two unexecuted items, and an empty
        // level list does not filter.
        Assert.Equal(new[] { _beta.Id, _beta.Id }, (await repository.GetWorkItemResultModelAsync(null, null, _betaTask.ExecDepartmentId, new())).Select(x => x.WorkTaskResult.Id));
    }

    [Fact]
    public async Task WorkTaskResultStatisticsRepository_lists_results_needing_statistics()
    {
        await SeedResultsAsync();
        var statistics = _app.Get<IWorkTaskResultStatisticsRepository>();
        // Neither result has a statistics row yet, so both are listed.
        Assert.Equal(2, (await _app.Fresh<IWorkTaskResultStatisticsRepository>().GetNeedStatisticListAsync()).Count);

        await statistics.InsertAsync(new WorkTaskResultStatistics(Guid.NewGuid(), _alpha.Id, 3), true);
        await statistics.InsertAsync(new WorkTaskResultStatistics(Guid.NewGuid(), _beta.Id, 3), true);
        // After both get a row with total 3, only beta, still in process, is listed; alpha,
        // completed, is not.
        var need = Assert.Single(await _app.Fresh<IWorkTaskResultStatisticsRepository>().GetNeedStatisticListAsync());
        Assert.Equal((_beta.Id, _beta.Id, 3), (need.WorkTaskResult.Id, need.WorkTaskResultStatistics.WorkTaskResultId, need.WorkTaskResultStatistics.ObjectTotalCount));
    }

    [Fact]
    public async Task TagRepository_filters_sorts_and_pages()
    {
        var tags = _app.Get<TagManager>();
        await tags.CreateAsync("pump", "water pump");
        await tags.CreateAsync("fan", "air");
        await tags.CreateAsync("valve", "water valve");
        var repository = _app.Fresh<ITagRepository>();

        // Filter text checks name and description: water hits two descriptions, fa hits the name
        // fan.
        Assert.Equal(new[] { "pump", "valve" }, (await repository.GetListAsync(filterText: "water")).Select(x => x.Name));
        Assert.Equal(new[] { "fan" }, (await repository.GetListAsync(filterText: "fa")).Select(x => x.Name));
        Assert.Equal("fan", (await repository.GetListAsync(name: "fan", description: "air")).Single().Name);
        // Name descending gives valve, pump, fan; skipping one and taking one leaves pump.
        Assert.Equal(new[] { "pump" }, (await repository.GetListAsync(sorting: "Name desc", skipCount: 1, maxResultCount: 1)).Select(x => x.Name));
        Assert.Equal(2, await repository.GetCountAsync(filterText: "water"));
        // The name filter doesn't search descriptions, so water finds nothing.
        Assert.Equal(0, await repository.GetCountAsync(name: "water"));
    }

    [Fact]
    public async Task WorkFlowSnapshotRepository_filters_latest_and_bodies()
    {
        var flowId = Guid.NewGuid();
        var db = _app.Get<SopWorkDbContext>();
        // This workflow row supplies the business type; the third snapshot's flow has no row, so
        // the business type filter leaves only boiler's two.
        db.WorkFlows.Add(new WorkFlow(flowId, null, null, "boiler", null, Guid.NewGuid(), "dept", null, "key", null, null, 1, null) { BusinessType = "巡检" });
        await db.SaveChangesAsync();
        var manager = _app.Get<IWorkFlowSnapshotManager>();
        // v1 is stamped a day before v2, so v2 is the latest for this flow.
        foreach (var (version, days) in new[] { ("v1", -1), ("v2", 0) })
        {
            await manager.CreateAsync(new WorkFlowSnapshot(Guid.NewGuid(), null, flowId, "boiler", null, null, "dept", version, "body " + version, DateTime.Now.AddDays(days), null));
        }
        await manager.CreateAsync(new WorkFlowSnapshot(Guid.NewGuid(), null, Guid.NewGuid(), "other", null, null, null, "v1", "other body", DateTime.Now, null));
        var repository = _app.Fresh<IWorkFlowSnapshotRepository>();

        Assert.Equal(3, await repository.GetCountAsync(null));
        // Name text boil matches both boiler snapshots, newest first.
        Assert.Equal(new[] { "v2", "v1" }, (await repository.GetListAsync("boil")).Select(x => x.Version));
        // One latest per flow: boiler's v2 and the other flow's v1.
        Assert.Equal(2, await repository.GetCountAsync(null, isLatest: true));
        Assert.Equal(2, await repository.GetCountAsync(null, BusinessType: "巡检"));
        var latest = Assert.Single(await repository.GetListAsync(null, WorkFlowId: flowId, isLatest: true, includeSnapshot: true));
        Assert.Equal(("v2", "body v2"), (latest.Version, latest.Snapshot));
        // A fresh repository, so the body loaded by the includeSnapshot call can't carry over;
        // without that flag the body stays null.
        Assert.Null((await _app.Fresh<IWorkFlowSnapshotRepository>().GetListAsync(null, WorkFlowId: flowId, maxResultCount: 1)).Single().Snapshot);
        // Skipping one after newest-first ordering leaves v1.
        Assert.Equal("v1", (await repository.GetListAsync(null, WorkFlowId: flowId, skipCount: 1)).Single().Version);
        Assert.Equal("v2", (await repository.GetLatestAsync(flowId)).Version);
        Assert.Null(await repository.GetLatestAsync(Guid.NewGuid()));
    }
}
