/*
 * Exercises the module's domain managers against a real SQLite-backed application: entity-event
 * registration, settings from configuration, usage counting, code and sort numbering, tag
 * concurrency and blob-backed snapshots. Each test class instance owns one SopWorkApp, so each
 * xUnit test starts with an empty database and its own blob folder, removed again through Dispose.
 * Writes go through services from the app's long-lived scope. Reads that must reflect saved rows
 * use Fresh, a new scope, so the change tracker cannot answer from memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SopWork.DataLists;
using Jalrinix.SopWork.EntityFrameworkCore;
using Jalrinix.SopWork.PatrolModels;
using Jalrinix.SopWork.Settings;
using Jalrinix.SopWork.Tagging;
using Jalrinix.SopWork.WorkFlows;
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.WorkResults.Etos;
using Jalrinix.SopWork.Works;
using Jalrinix.SopWork.WorkTasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Volo.Abp;
using Volo.Abp.Domain.Entities.Events.Distributed;
using Xunit;

namespace Jalrinix.SopWork.Tests;

public class ManagerTests : IDisposable
{
    private readonly SopWorkApp _app = new();

    public void Dispose() => _app.Dispose();

    [Fact]
    public void Module_start_registers_the_task_result_entity_events()
    {
        var options = _app.Get<IOptions<AbpDistributedEntityEventOptions>>().Value;
        Assert.Contains(typeof(WorkTaskResult), options.AutoEventSelectors);
        Assert.Equal(typeof(WorkTaskResultEto), options.EtoMappings[typeof(WorkTaskResult)]);
    }

    [Fact]
    public async Task Settings_come_from_configuration_else_their_defaults()
    {
        var defaults = _app.Get<ISopWorkSettingManager>();
        // Defaults with no configuration: re-do after reject and push after audit are on,
        // automatic push is off.
        Assert.True(await defaults.IsReDoAfterRejectAsync());
        Assert.True(await defaults.IsPushEventAfterAudited());
        Assert.False(await defaults.IsAutoPushEvent());

        // A second app with its own database; keys under the Settings: section override the
        // defaults for the two named settings only.
        using var configured = new SopWorkApp(("Settings:" + SopWorkSettings.EventPushSetting.AutoPushEvent, "True"),
            ("Settings:" + SopWorkSettings.WorkTaskResultSetting.ReDoAfterReject, "False"));
        Assert.True(await configured.Get<ISopWorkSettingManager>().IsAutoPushEvent());
        Assert.False(await configured.Get<ISopWorkSettingManager>().IsReDoAfterRejectAsync());
    }

    [Fact]
    public async Task DataListManager_use_saves_the_count_and_ignores_an_unknown_id()
    {
        var list = await _app.Get<IDataListRepository>().InsertAsync(new DataList(Guid.NewGuid(), "levels").AddItem("high", "1"), true);
        await _app.Get<IDataListManager>().UseAsync(list.Id);
        await _app.Get<IDataListManager>().UseAsync(list.Id);
        // An id with no list must be ignored without throwing, so the count stays at 2 from the
        // two real uses.
        await _app.Get<IDataListManager>().UseAsync(Guid.NewGuid());

        var saved = await _app.Fresh<IDataListRepository>().GetAsync(list.Id);
        Assert.Equal(2, saved.UsageCount);
        Assert.Equal("high", Assert.Single(saved.Items).Name);
    }

    [Fact]
    public async Task PatrolModelManager_codes_and_sort_numbers()
    {
        var manager = _app.Get<IPatrolModelManager>();
        var prefix = $"MODE-{DateTime.Now:yyMMdd}";
        // With no models the next code is the day's prefix plus -001, and the maximum sort is 0.
        Assert.Equal(prefix + "-001", await manager.GetMaxCode());
        Assert.Equal(0, await manager.GetMaxSort());

        PatrolModel Model(string code, int? sort) => new(Guid.NewGuid(), null, code, "m", null, PatrolModelType.ASSETS, Guid.NewGuid(), "o",
            Guid.NewGuid(), "d", null, null, null, sort, null);
        var models = _app.Get<IPatrolModelRepository>();
        await models.InsertAsync(Model(prefix + "-001", null), true);
        // A model whose sort is null leaves the result at 0.
        Assert.Equal(0, await manager.GetMaxSort());
        await models.InsertAsync(Model(prefix + "-002", 3), true);
        await models.InsertAsync(Model("OTHER-001", 1), true);
        // OTHER-001 doesn't share the prefix, so the next code follows -002, giving -003; the sort
        // result is the highest value plus one: 3 + 1 = 4.
        Assert.Equal(prefix + "-003", await manager.GetMaxCode());
        Assert.Equal(4, await manager.GetMaxSort());

        // ExecuteDeleteAsync removes the row directly in the database; the next code still follows
        // the highest remaining code -002, giving -003, so it is not a row count (one remaining
        // row would give -002).
        await _app.Get<SopWorkDbContext>().PatrolModels.Where(x => x.ModelCode == prefix + "-001").ExecuteDeleteAsync();
        Assert.Equal(prefix + "-003", await manager.GetMaxCode());
    }

    [Fact]
    public async Task TagManager_creates_once_and_refuses_a_stale_stamp()
    {
        var manager = _app.Get<TagManager>();
        var tag = await manager.CreateIfNotContains("urgent");
        // A second call with the same name returns the existing tag instead of inserting another,
        // so the saved count stays 1.
        Assert.Equal(tag.Id, (await manager.CreateIfNotContains("urgent")).Id);
        Assert.Equal(1, await _app.Fresh<ITagRepository>().GetCountAsync());

        var stamp = tag.ConcurrencyStamp;
        await manager.UpdateAsync(tag.Id, "urgent!", "now", stamp);
        // The update changes the stamp on the same tracked instance the test holds.
        Assert.NotEqual(stamp, tag.ConcurrencyStamp);
        // Reusing the old stamp must fail with the EF Core concurrency exception and leave the
        // saved name as it was.
        await Assert.ThrowsAsync<DbUpdateConcurrencyException>(() => manager.UpdateAsync(tag.Id, "late", null, stamp));
        Assert.Equal("urgent!", (await _app.Fresh<ITagRepository>().GetAsync(tag.Id)).Name);
    }

    [Fact]
    public async Task WorkFlowSnapshotManager_keeps_the_body_in_the_blob_container()
    {
        var flowId = Guid.NewGuid();
        var snapshot = await _app.Get<IWorkFlowSnapshotManager>().CreateAsync(
            new WorkFlowSnapshot(Guid.NewGuid(), null, flowId, "flow", null, null, null, "v1", "{\"body\":\"巡检\"}", DateTime.Now, null));

        // A fresh manager, so the body has to be read back from storage rather than from an
        // in-memory entity.
        var manager = _app.Fresh<IWorkFlowSnapshotManager>();
        Assert.Equal("{\"body\":\"巡检\"}", (await manager.GetAsync(snapshot.Id)).Snapshot);
        Assert.Equal(snapshot.Id, (await manager.GetByVersionAsync(flowId, "v1")).Id);
        Assert.Equal("{\"body\":\"巡检\"}", (await manager.GetByVersionAsync(flowId, "v1")).Snapshot);
        // Unknown ids and unknown versions yield null rather than an exception.
        Assert.Null(await manager.GetAsync(Guid.NewGuid()));
        Assert.Null(await manager.GetByVersionAsync(flowId, "v2"));
    }
}
