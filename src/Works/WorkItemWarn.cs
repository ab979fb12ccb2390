/*
 * Stores one warning rule for a WorkItem: a name, a numeric level, an expression, whether an
 * action applies and which one, phone and content fields, a sort order and a remark. It is a plain
 * tenant-scoped entity without audit fields, linked to its item through WorkItemId.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.Works
{
    public class WorkItemWarn : Entity<Guid>, IMultiTenant
    {
        protected WorkItemWarn() : base()
        {

        }

        public WorkItemWarn(Guid id) : base(id)
        {

        }

        /// <summary>
        /// WarnId is not set by this constructor and stays null until assigned. WorkItemId must
        /// equal the owning WorkItem's Id for the rule to appear in that item's Warns.
        /// </summary>
        public WorkItemWarn(Guid id
            , Guid? tenantId
            , Guid workItemId
            , string warnName
            , int warnLevel
            , string expression
            , bool haveAction
            , int execAction
            , string phone
            , string content
            , int? sortNum
            , string remark)
            : base(id)
        {
            this.TenantId = tenantId;
            this.WorkItemId = workItemId;
            this.WarnName = warnName;
            this.WarnLevel = warnLevel;
            this.Expression = expression;
            this.HaveAction = haveAction;
            this.ExecAction = execAction;
            this.Phone = phone;
            this.Content = content;
            this.SortNum = sortNum;
            this.Remark = remark;
        }
        public virtual Guid? TenantId { get; set; }

        public Guid WorkItemId { get; set; }
        public virtual Guid? WarnId { get; set; }

        public virtual string WarnName { get; set; }

        public virtual int WarnLevel { get; set; }

        public virtual string Expression { get; set; }

        /// <summary>
        /// HaveAction and ExecAction are stored independently, so ExecAction keeps whatever value
        /// was passed even when HaveAction is false.
        /// </summary>
        public virtual bool HaveAction { get; set; }

        public virtual int ExecAction { get; set; }

        public virtual string Phone { get; set; }

        public virtual string Content { get; set; }
        public virtual int? SortNum { get; set; }
        public virtual string Remark { get; set; }
    }
}
