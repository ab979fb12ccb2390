/*
 * Declares a transient domain service whose single method receives a work task id, its current
 * trigger time and an optional next trigger time.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;

namespace Jalrinix.SopWork.WorkTasks
{
    public interface IWorkTaskManager:IDomainService, ITransientDependency
    {
        Task JobTriggerAsync(Guid workTaskId, DateTime currentTriggerTime, DateTime? nextTriggerTime);
    }
}
