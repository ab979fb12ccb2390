/*
 * A warning rule attached to one PatrolModelItem through PatrolModelItemId, with the same fields
 * as PatrolItemWarn plus an optional WarnId. As a plain Entity<Guid>, it has no audit fields, and
 * IMultiTenant lets ABP filter rules by TenantId. No constructor sets WarnId, so it stays null
 * until assigned.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.PatrolModels
{
    /// <summary>
    /// 巡检项依赖的预警
    /// </summary>
    public class PatrolModelItemWarn : Entity<Guid>, IMultiTenant
    {
        protected PatrolModelItemWarn() { }
        /// <summary>
        /// Sets only the id. All other fields keep their defaults.
        /// </summary>
        public PatrolModelItemWarn(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Copies each argument. PatrolModelItemId must match an existing PatrolModelItem's Id to
        /// satisfy the foreign key declared on PatrolModelItem.Warns.
        /// </summary>
        public PatrolModelItemWarn(Guid id, Guid? tenantId, Guid patrolModelItemId,
            string warnName, int warnLevel,
            string expression, bool haveAction, int execAction, string phone, string content,
            int? sortNum, string remark) : base(id)
        {
            TenantId = tenantId;
            PatrolModelItemId = patrolModelItemId;
            WarnName = warnName;
            WarnLevel = warnLevel;
            Expression = expression;
            // HaveAction and ExecAction are stored independently of each other.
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
        /// 巡检模型的巡检项标识
        /// </summary>
        public Guid PatrolModelItemId { get; set; }
        /// <summary>
        /// 巡检项预警标识
        /// </summary>
        public virtual Guid? WarnId { get; set; }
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
        public virtual string Content { get; set; }
        /// <summary>
        /// 展示排序
        /// </summary>
        public virtual int? SortNum { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public virtual string Remark { get; set; }
    }
}
