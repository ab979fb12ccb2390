/*
 * Defines the setting names as string constants built by joining a group prefix with dots, so
 * every name lives under the "SopWork" prefix.
 */
namespace Jalrinix.SopWork.Settings
{
    public static class SopWorkSettings
    {
        /// <summary>
        /// 设置组名，保存到数据库的属性
        /// </summary>
        public const string GroupName = "SopWork";
        /// <summary>
        /// Names here resolve to, for example, "SopWork.EventPushSetting.AutoPushEvent". Changing
        /// Default or GroupName renames every setting under it, so values already saved under the
        /// old names would no longer be found.
        /// </summary>
        public class EventPushSetting
        {
            public const string Default = GroupName + ".EventPushSetting";
            //同步到运维中心
            /// <summary>
            /// 同步到运维中心的告警等级
            /// </summary>
            public const string PushEventImportanceLevels = Default+".PushEventImportanceLevels";
            /// <summary>
            /// 是否自动同步
            /// </summary>
            public const string AutoPushEvent = Default+".AutoPushEvent";
            /// <summary>
            /// 执行后推送，默认后推送true，否则为生成工作任务时推送
            /// </summary>
            public  const string PushEventAfterAudited = Default+".PushEventAfterAudited";
            /// <summary>
            /// 同步的数据分配给事件的部门
            /// </summary>
            public const string AssignOrganizationUnit = Default+".AssignOrganizationUnit";
        }
        /// <summary>
        /// Resolves to names under "SopWork.WorkTaskResultSetting", such as
        /// "SopWork.WorkTaskResultSetting.ReDoAfterReject".
        /// </summary>
        public class WorkTaskResultSetting
        {
            public const string Default = GroupName+".WorkTaskResultSetting";
            /// <summary>
            /// 多个执行人是否全部执行完成再完结 
            /// </summary>
            public const string IsNeedExecutorAllOver = Default+".IsNeedExecutorAllOver";
            /// <summary>
            /// 驳回后重新执行
            /// </summary>
            public const string ReDoAfterReject = Default+".ReDoAfterReject";
        }
    }
}
