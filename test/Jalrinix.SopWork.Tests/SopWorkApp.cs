/*
 * Hosts the real SopWork data module for tests: each instance builds an ABP application over a
 * private SQLite file and blob folder, so instances never share storage. Get resolves from one
 * scope kept for the app's lifetime, while Fresh opens a new scope per call so reads see saved
 * rows rather than tracked entities. Flow and SeedTaskAsync build the shared fixture: a workflow
 * model, its serialized snapshot under the current version, and a task pointing at it, which the
 * result manager then expands into results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Jalrinix.SopWork.EntityFrameworkCore;
using Jalrinix.SopWork.WorkFlows;
using Jalrinix.SopWork.Works;
using Jalrinix.SopWork.WorkTasks;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Data;

namespace Jalrinix.SopWork.Tests;

/// <summary>
/// An ABP application that loads the data layer on a SQLite file in a temp folder.
/// </summary>
public sealed class SopWorkApp : IDisposable
{
    /// <summary>
    /// A random folder name per instance keeps parallel test instances apart.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "sopwork-" + Guid.NewGuid().ToString("N"));
    private readonly IAbpApplicationWithInternalServiceProvider _application;
    private readonly IServiceScope _scope;

    public SopWorkApp(params (string Key, string Value)[] settings)
    {
        var values = new Dictionary<string, string?>
        {
            ["ConnectionStrings:SopWork"] = "Data Source=" + Path.Combine(_folder, "sopwork.db"),
            ["BlobStoring:BaseFolder"] = Path.Combine(_folder, "blobs"),
            ["Abp:Telemetry:IsEnabled"] = "false",
        };
        // Caller settings are applied last, so they can replace the defaults above.
        foreach (var (key, value) in settings)
        {
            values[key] = value;
        }
        // The folder must exist before SQLite creates the database file inside it.
        Directory.CreateDirectory(_folder);
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(values).Build();
        // ReplaceConfiguration makes the module read this in-memory configuration, including the
        // connection string and any Settings: keys.
        _application = AbpApplicationFactory.Create<SopWorkEntityFrameworkCoreModule>(options => options.Services.ReplaceConfiguration(configuration));
        _application.Initialize();
        // Held until Dispose; every Get call resolves from this scope.
        _scope = _application.ServiceProvider.CreateScope();
    }

    public T Get<T>() where T : notnull => _scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// A service from a new scope, so it reads what was saved rather than what is tracked.
    /// </summary>
    public T Fresh<T>() where T : notnull => _application.ServiceProvider.CreateScope().ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// Static, so every app and test in the run shares the same two user ids and asset id.
    /// </summary>
    public static readonly Guid UserA = Guid.NewGuid(), UserB = Guid.NewGuid(), Asset = Guid.NewGuid();

    /// <summary>
    /// Two points (one listed twice), three works (one item not executed, one work with extra
    /// properties), half of the works photographed.
    /// </summary>
    public static WorkFlowModel Flow(string businessType = "巡检")
    {
        var flow = new WorkFlowModel { Id = Guid.NewGuid(), FlowName = "flow", BusinessType = businessType, CurrentVersion = "v1", WorkflowKey = "key" };
        var (p1, p2) = (Guid.NewGuid(), Guid.NewGuid());
        // P1 appears twice with the same id; a built result keeps one point per id.
        flow.Points = new List<WorkFlowPointModel>
        {
            new() { Id = p1, PointCode = "P1" }, new() { Id = p2, PointCode = "P2" }, new() { Id = p1, PointCode = "P1" }
        };
        // Items with IsExecute false, like i2, are dropped when a result is built.
        WorkItemModel Item(string code, bool execute) => new() { Id = Guid.NewGuid(), ItemId = Guid.NewGuid(), ItemCode = code, IsExecute = execute };
        flow.Works = new List<WorkModel>
        {
            new() { Id = Guid.NewGuid(), WorkName = "w1", WorkFlowPointId = p1, Items = new() { Item("i1", true), Item("i2", false) } },
            new() { Id = Guid.NewGuid(), WorkName = "w2", WorkFlowPointId = p2, Items = new() { Item("i3", true) } },
            new() { Id = Guid.NewGuid(), WorkName = "w3", Items = new() },
        };
        // Only w2 carries an asset id, which is copied onto its work result.
        flow.Works[1].ExtraProperties["assetId"] = Asset.ToString();
        // With frequency 0.5 over three works, the built result marks one work for a photo.
        flow.SetProperty("PhotoFrequency", "0.5");
        return flow;
    }

    public async Task<WorkTask> SeedTaskAsync(WorkFlowModel flow, Action<WorkTask>? configure = null)
    {
        // The snapshot stores the serialized flow under its current version; a task whose version
        // differs finds no snapshot.
        await Get<IWorkFlowSnapshotManager>().CreateAsync(new WorkFlowSnapshot(Guid.NewGuid(), null, flow.Id, flow.FlowName, null, null, null,
            flow.CurrentVersion, JsonSerializer.Serialize(flow), DateTime.Now, null));
        // Executors are a comma-joined pair with UserA first; the department is random per task;
        // the plan runs from today to thirty days ahead.
        var task = new WorkTask(Guid.NewGuid(), null, "task", null, flow.Id, flow.FlowName, flow.CurrentVersion, $"{UserA},{UserB}",
            Guid.NewGuid(), DateTime.Today, DateTime.Today.AddDays(30), null, null, WorkTaskStatus.Pending, "remark")
        {
            TaskType = WorkTaskType.Normal, DeliveryType = WorkTaskDelivery.Task, BusinessType = flow.BusinessType
        };
        // Runs before the insert, so caller changes are saved with the task.
        configure?.Invoke(task);
        return await Get<IWorkTaskRepository>().InsertAsync(task, true);
    }

    public void Dispose()
    {
        // Order matters: the scope and application close first, then clearing pooled SQLite
        // connections releases the database file so the folder can be deleted.
        _scope.Dispose();
        _application.Shutdown();
        _application.Dispose();
        SqliteConnection.ClearAllPools();
        Directory.Delete(_folder, true);
    }
}
