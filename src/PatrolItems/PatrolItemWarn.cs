/*
 * A warning rule attached to one PatrolItem through PatrolItemId. It has a name, an integer level,
 * an expression, a flag for whether an action runs, an action code, and the phone number and
 * message used for notification. AuditedEntity records creation and modification but not deletion,
 * and IMultiTenant lets ABP filter rules by TenantId.
 */
using System;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.PatrolItems
{
    /// <summary>
    /// 巡检项依赖的预警
    /// </summary>
    public class PatrolItemWarn : AuditedEntity<Guid>, IMultiTenant
    {
        /// <summary>
        /// 构造
        /// </summary>
        protected PatrolItemWarn() { }
        /// <summary>
        /// Copies each argument. PatrolItemId must match an existing PatrolItem's Id to satisfy the
        /// foreign key declared on PatrolItem.Warns.
        /// </summary>
        public PatrolItemWarn(Guid id, Guid? tenantId, Guid patrolItemId,
            string warnName, int warnLevel,
            string expression, bool haveAction, int execAction, string phone, string content,
            int? sortNum, string remark
            ) : base(id)
        {
            TenantId = tenantId;
            PatrolItemId = patrolItemId;
            WarnName = warnName;
            WarnLevel = warnLevel;
            // The expression is stored as text. Nothing here parses or checks it.
            Expression = expression;
            // HaveAction and ExecAction are set independently, so an action code is stored even
            // when HaveAction is false.
            HaveAction = haveAction;
            ExecAction = execAction;
            Phone = phone;
            Content = content;
            SortNum = sortNum;
            Remark = remark;
        }

        /// <summary>
        /// 租户标识
        /// </summary>
        public virtual Guid? TenantId { get; set; }
        /// <summary>
        /// 巡检项标识
        /// </summary>
        public virtual Guid PatrolItemId { get; set; }
        /// <summary>
        /// 预警名称
        /// </summary>
        public virtual string WarnName { get; set; }
        /// <summary>
        /// 预警级别
        /// </summary>
        public virtual int WarnLevel { get; set; }
        /// <summary>
        /// 预警表达式
        /// </summary>
        public virtual string Expression { get; set; }
        /// <summary>
        /// 是否有动作
        /// </summary>
        public virtual bool HaveAction { get; set; }
        /// <summary>
        /// 执行动作
        /// </summary>
        public virtual int ExecAction { get; set; }
        /// <summary>
        /// 通知手机号
        /// </summary>
        public virtual string Phone { get; set; }
        /// <summary>
        /// 通知内容
        /// </summary>
        public virtual string? Content { get; set; }
        /// <summary>
        /// 展示排序
        /// </summary>
        public virtual int? SortNum { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public virtual string? Remark { get; set; }
    }
}
