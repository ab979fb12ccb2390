/*
 * Console example that runs the scheduling path end to end against the SQLite data layer. It reads
 * a workflow JSON and stores it as a workflow snapshot. It then builds and saves a work task for
 * two fixed executors with the given cron settings, and triggers its job over the next day.
 * Finally it prints each generated result with its points, works, items and executors, plus the
 * statistics for all results. Optional arguments override the path and the three schedule strings;
 * it returns 0 on success and 1 for the error kinds it catches.
 */
using System.Text.Json;
using Jalrinix.SopWork.Example;
using Jalrinix.SopWork.WorkFlows;
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.Works;
using Jalrinix.SopWork.WorkTasks;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Json;

// Usage: dotnet run --project example -- [workflow.json] [dispatch cron] [expression] [estimated time]
var path = args.ElementAtOrDefault(0) ?? "example/workflow.json";
// These six-field strings with '?' follow Quartz cron syntax, which begins with seconds; read that
// way, this default fires daily at 00:00 and the next one at 08:00 and 14:00.
var dispatchCron = args.ElementAtOrDefault(1) ?? "0 0 0 * * ?";
var expression = args.ElementAtOrDefault(2) ?? "0 0 8,14 * * ?";
var estimatedTime = args.ElementAtOrDefault(3) ?? "02:00:00";

// The base path makes configuration, including the connection string, load from the program's
// output folder.
using var application = await AbpApplicationFactory.CreateAsync<SopWorkExampleModule>(options => options.Configuration.BasePath = AppContext.BaseDirectory);
// Runs each module's initialization, including EnsureCreated in the data module, so the schema
// exists before any repository call.
await application.InitializeAsync();
// A single scope serves the whole run, so every service below shares one DbContext.
var services = application.ServiceProvider.CreateScope().ServiceProvider;
try
{
    var json = await File.ReadAllTextAsync(path);
    var flow = services.GetRequiredService<IJsonSerializer>().Deserialize<WorkFlowModel>(json);
    await services.GetRequiredService<IWorkFlowSnapshotManager>().CreateAsync(new WorkFlowSnapshot(Guid.NewGuid(), flow.ParentId, flow.Id,
        flow.FlowName, flow.Description, flow.DepartmentId, flow.DepartmentName, flow.CurrentVersion, json, DateTime.Now, flow.Remark));

    var now = DateTime.Now;
    // These are joined with commas into one string, e.g. "…00a1,…00a2".
    var executors = new[] { Guid.Parse("00000000-0000-0000-0000-0000000000a1"), Guid.Parse("00000000-0000-0000-0000-0000000000a2") };
    var task = new WorkTask(Guid.NewGuid(), null, flow.FlowName, flow.Description, flow.Id, flow.FlowName, flow.CurrentVersion,
        string.Join(",", executors), Guid.Empty, now, now.AddDays(30), null, null, WorkTaskStatus.Pretreat, null)
    {
        ExecDepartmentId = flow.DepartmentId, TaskType = WorkTaskType.Normal, DeliveryType = WorkTaskDelivery.Task, BusinessType = flow.BusinessType
    };
    // Each call returns the task, so they chain; the single expression fills both of SetCron's
    // first two arguments.
    task.SetDispatchCron(dispatchCron).SetCron(expression, expression, estimatedTime).CheckIsCompleted(true);
    // autoSave writes the task at once, before the trigger below works from its id.
    await services.GetRequiredService<IWorkTaskRepository>().InsertAsync(task, true);
    Console.WriteLine($"Task {task.Id} {task.Status}: dispatch '{dispatchCron}', expression '{expression}', estimated time {estimatedTime}");

    await services.GetRequiredService<IWorkTaskManager>().JobTriggerAsync(task.Id, now, now.AddDays(1));
    // Sorted by PlanBeginTime, so results print in plan order.
    var results = await services.GetRequiredService<IWorkTaskResultRepository>().GetListAsync(workTaskId: task.Id, sorting: "PlanBeginTime");
    foreach (var result in results)
    {
        Console.WriteLine($"Result {result.Id} {result.Status}, plan {result.PlanBeginTime:yyyy-MM-dd HH:mm} to {result.PlanEndTime:yyyy-MM-dd HH:mm}, points {string.Join(", ", result.Points.Select(x => x.PointCode))}");
        foreach (var work in result.Works.OrderBy(x => x.WorkCode))
        {
            // IsNeedTakePhoto is nullable; only true prints the note, while null and false print
            // nothing.
            Console.WriteLine($"  Work {work.WorkCode} '{work.WorkName}' executor {work.ExecutorId}{(work.IsNeedTakePhoto == true ? ", photo needed" : "")}");
            foreach (var item in work.Items)
            {
                Console.WriteLine($"    Item {item.ItemCode} '{item.ItemName}' [{item.Minimum}, {item.Maximum}]");
            }
        }
        Console.WriteLine($"  Executors {string.Join(", ", result.Executors.Select(x => x.ExecutorId))}");
    }
    foreach (var stat in await services.GetRequiredService<IWorkTaskResultManager>().GetStatsForListAsync(results.Select(x => x.Id)))
    {
        Console.WriteLine($"Statistics {stat.WorkTaskResultId}: {stat.WorksCount} works, {stat.StopDeviceCount} stopped devices");
    }
    // A top-level return becomes the process exit code, and the finally block still runs first.
    return 0;
}
catch (Exception exception) when (exception is UserFriendlyException or IOException or JsonException or FormatException)
{
    // Only these four exception kinds print their message and give exit code 1; any other
    // exception propagates.
    Console.Error.WriteLine(exception.Message);
    return 1;
}
finally
{
    // Runs on success, on caught errors and on uncaught ones alike.
    await application.ShutdownAsync();
}
