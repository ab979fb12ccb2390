using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalrinix.SopWork.DataLists;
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
        Assert.True(await defaults.IsReDoAfterRejectAsync());
        Assert.True(await defaults.IsPushEventAfterAudited());
        Assert.False(await defaults.IsAutoPushEvent());

        using var configured = new SopWorkApp(("Settings:" + SopWorkSettings.EventPushSetting.AutoPushEvent, "True"),
            ("Settings:" + SopWorkSettings.WorkTaskResultSetting.ReDoAfterReject, "False"));
        Assert.True(await configured.Get<ISopWorkSettingManager>().IsAutoPushEvent());
        Assert.False(await configured.Get<ISopWorkSettingManager>().IsReDoAfterRejectAsync());
    }
}
