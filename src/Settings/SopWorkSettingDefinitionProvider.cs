/*
 * Registers the module's six settings with their default values, which apply until a stored value
 * replaces them.
 */
using Volo.Abp.Settings;

namespace Jalrinix.SopWork.Settings
{
    public class SopWorkSettingDefinitionProvider : SettingDefinitionProvider
    {
        public override void Define(ISettingDefinitionContext context)
        {
            // Defaults are strings: the boolean ones use "True" or "False" so that bool.Parse in
            // SopWorkSettingManager can read them, and the first is comma-separated text.
            context.Add(
                new SettingDefinition(SopWorkSettings.EventPushSetting.PushEventImportanceLevels,"1,2"),
                new SettingDefinition(SopWorkSettings.EventPushSetting.AutoPushEvent,"False"),
                new SettingDefinition(SopWorkSettings.EventPushSetting.PushEventAfterAudited,"True"),
                new SettingDefinition(SopWorkSettings.EventPushSetting.AssignOrganizationUnit,"True"),
                new SettingDefinition(SopWorkSettings.WorkTaskResultSetting.IsNeedExecutorAllOver,"False"),
                new SettingDefinition(SopWorkSettings.WorkTaskResultSetting.ReDoAfterReject,"True")
            );
        }
    }
}
