/*
 * Models a tenant-scoped workflow as an aggregate root that owns its points, works and tag links,
 * plus an optional reminder setting held by id and by navigation. Points and works are bound
 * through a WorkFlowId foreign key, and tags are WorkFlowTag join rows keyed by workflow and tag.
 * Both constructors create empty Tags, Points and Works collections. Their setters are private, so
 * children are added to these collections rather than replaced. Alarm changes go through
 * AddWorkFlowAlarm first and UpdateWorkFlowAlarm afterwards, because the update edits the attached
 * alarm in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Jalrinix.SopWork.Tagging;
using Jalrinix.SopWork.Works;
using Volo.Abp;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;

namespace Jalrinix.SopWork.WorkFlows
{
    public class WorkFlow : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        protected WorkFlow()
        {
            Tags = new Collection<WorkFlowTag>();
            Points = new Collection<WorkFlowPoint>();
            Works = new Collection<Work>();
        }

        /// <summary>
        /// departmentId arrives as a non-nullable Guid although DepartmentId accepts null.
        /// ParentName, BusinessType, WorkflowKeyName and CurrentVersion are not set here and stay
        /// null until assigned.
        /// </summary>
        public WorkFlow(
            Guid id,
            Guid? tenantId,
            Guid? parentId,
            string flowName,
            string description,
            Guid departmentId,
            string departmentName,
            WorkFinishType? finishType,
            string workflowKey,
            Guid? locationId,
            string locationName,
            int? status,
            string remark)
            : base(id)
        {
            TenantId = tenantId;
            ParentId = parentId;
            FlowName = flowName;
            Description = description;
            DepartmentId = departmentId;
            DepartmentName = departmentName;
            FinishType = finishType;
            WorkflowKey = workflowKey;
            LocationId = locationId;
            LocationName = locationName;
            Status = status;
            Remark = remark;
            Tags = new Collection<WorkFlowTag>();
            Points = new Collection<WorkFlowPoint>();
            Works = new Collection<Work>();
        }

        public virtual Guid? TenantId { get; set; }

        public virtual Guid? ParentId { get; set; }

        public virtual string ParentName { get; set; }

        public virtual string FlowName { get; set; }

        public virtual string Description { get; set; }

        public virtual Guid? DepartmentId { get; set; }

        public virtual string DepartmentName { get; set; }

        public virtual WorkFinishType? FinishType { get; set; }
        public virtual Guid? LocationId { get; set; }
        public virtual string LocationName { get; set; }

        public virtual string BusinessType { get; set; }

        public virtual string WorkflowKey { get; set; }
        public virtual string WorkflowKeyName { get; set; }

        /// <summary>
        /// Limited to 10 characters, the same limit as WorkFlowSnapshot.Version.
        /// </summary>
        [MaxLength(10)]
        public virtual string CurrentVersion { get; set; }

        public virtual int? Status { get; set; }

        public virtual string Remark { get; set; }
        [ForeignKey("WorkFlowId")]
        public virtual ICollection<WorkFlowPoint> Points { get; private set; }


        [ForeignKey("WorkFlowId")]
        public virtual ICollection<Work> Works { get; private set; }
        /// <summary>
        /// 标签
        /// </summary>
        public virtual ICollection<WorkFlowTag> Tags { get; private set; }

        public virtual WorkFlowAlarm WorkFlowAlarms { get; set; }
        public virtual Guid? WorkFlowAlarmId { get; set; }

        /// <summary>
        /// Skips the add when a link with the same TagId already exists, so calling it twice for
        /// one tag leaves a single WorkFlowTag; the new link takes this workflow's Id.
        /// </summary>
        public virtual WorkFlow AddTag(Guid tagId)
        {
            if (!Tags.Any(x => x.TagId == tagId))
            {
                Tags.Add(new WorkFlowTag(Id, tagId));
            }

            return this;
        }

        /// <summary>
        /// Assigns the id and the navigation separately, so both arguments must describe the same
        /// alarm for them to agree.
        /// </summary>
        public virtual WorkFlow AddWorkFlowAlarm(Guid workFlowAlarmId, WorkFlowAlarm workFlowAlarm)
        {
            WorkFlowAlarmId = workFlowAlarmId;
            WorkFlowAlarms = workFlowAlarm;
            return this;
        }


        /// <summary>
        /// Requires WorkFlowAlarms to be set, since it is dereferenced straight away. Each incoming
        /// rule is matched to an existing rule of the same WorkFlowAlarmRuleType on this alarm. A
        /// match only gets its Value overwritten; otherwise the rule is added as passed. Example:
        /// existing rules {A=3} with input {A=5, B=2} gives {A=5, B=2}, and rule types absent from
        /// the input are kept unchanged.
        /// </summary>
        public virtual WorkFlow UpdateWorkFlowAlarm(PeriodicType periodic, DateTime beginTime, Guid alarmUserId, List<WorkFlowAlarmRule> rules)
        {
            WorkFlowAlarms.Periodic = periodic;
            WorkFlowAlarms.BeingTime = beginTime;
            WorkFlowAlarms.AlarmUserId = alarmUserId;
            foreach (var rule in rules)
            {
                var oldRule = WorkFlowAlarms.Rules.FirstOrDefault(x => x.WorkFlowAlarmId == WorkFlowAlarms.Id && x.WorkFlowAlarmRuleType == rule.WorkFlowAlarmRuleType);
                if (oldRule == null)
                {
                    WorkFlowAlarms.AddRule(rule);
                }
                else
                {
                    oldRule.Value = rule.Value;
                }

            }
            return this;
        }
    }
}
