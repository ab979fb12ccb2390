/*
 * Domain-service contract exposing three asynchronous yes/no settings: redo after rejection, push
 * events after audit, and push events automatically.
 */
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;
using Jalrinix.SopWork.Settings;
using Microsoft.Extensions.Options;
using Volo.Abp.SettingManagement;

namespace Jalrinix.SopWork.Settings
{
    public interface ISopWorkSettingManager : IDomainService
    {
        Task<bool> IsReDoAfterRejectAsync();
        Task<bool> IsPushEventAfterAudited();
        Task<bool> IsAutoPushEvent();
    }
}
