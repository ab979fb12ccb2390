/*
 * Reads three of the boolean settings for the current tenant and turns each stored string into a
 * bool.
 */
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Domain.Services;
using Volo.Abp.SettingManagement;

namespace Jalrinix.SopWork.Settings
{
    public class SopWorkSettingManager : DomainService,ISopWorkSettingManager
    {
        private readonly ISettingManager _settingManager;
        public SopWorkSettingManager(ISettingManager settingManager)
        {
            _settingManager = settingManager;
        }

        /// <summary>
        /// Each getter passes the stored text to bool.Parse, which accepts "True" or "False" in any
        /// case. A null value throws ArgumentNullException and other text throws FormatException,
        /// so the defaults in SopWorkSettingDefinitionProvider keep these reads valid.
        /// </summary>
        public async Task<bool> IsReDoAfterRejectAsync()
        {
            return bool.Parse(await _settingManager
                .GetOrNullForCurrentTenantAsync(SopWorkSettings.WorkTaskResultSetting.ReDoAfterReject));
        }

        public async Task<bool> IsPushEventAfterAudited()
        {
            return bool.Parse(await _settingManager
                .GetOrNullForCurrentTenantAsync(SopWorkSettings.EventPushSetting.PushEventAfterAudited));
        }

        public async Task<bool> IsAutoPushEvent()
        {
            return bool.Parse(await _settingManager
                .GetOrNullForCurrentTenantAsync(SopWorkSettings.EventPushSetting.AutoPushEvent));
        }
    }
}
