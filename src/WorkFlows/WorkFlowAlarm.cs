/*
 * Holds a reminder setting: a period type, a start time, the user to remind and a set of rules, at
 * most one per rule type as keyed in WorkFlowAlarmRule.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SopWork.WorkFlows
{
    /// <summary>
    /// 提醒设置
    /// </summary>
    public class WorkFlowAlarm : BasicAggregateRoot<Guid>
    {
        /// <summary>
        /// 周期
        /// </summary>
        public virtual PeriodicType Periodic { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public virtual DateTime BeingTime { get; set; }
        /// <summary>
        /// 规则
        /// </summary>
        public virtual ICollection<WorkFlowAlarmRule> Rules { get; private set; }

        public virtual Guid AlarmUserId { get; set; }

        /// <summary>
        /// Both constructors create an empty Rules collection, so AddRule can be called on a new
        /// instance or on a materialized one.
        /// </summary>
        public WorkFlowAlarm(Guid id, PeriodicType periodic, DateTime beingTime, Guid alarmUserId)
  : base(id)
        {
            Periodic = periodic;
            BeingTime = beingTime;
            AlarmUserId = alarmUserId;
            Rules = new Collection<WorkFlowAlarmRule>();
        }

        private WorkFlowAlarm()
        {
            Rules = new Collection<WorkFlowAlarmRule>();
        }


        /// <summary>
        /// Appends without checking for an existing rule of the same type;
        /// WorkFlow.UpdateWorkFlowAlarm does that matching before calling it.
        /// </summary>
        public virtual WorkFlowAlarm AddRule(WorkFlowAlarmRule rule)
        {
            Rules.Add(rule);
            return this;
        }

    }
}
