/*
 * Defines a single reminder rule, an integer value for one rule type inside one WorkFlowAlarm.
 */
using System;
using Jalrinix.SopWork.Works;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SopWork.WorkFlows
{
    /// <summary>
    /// 提醒规则
    /// </summary>
    public class WorkFlowAlarmRule : Entity
    {
        /// <summary>
        /// 设置Id
        /// </summary>
        public Guid WorkFlowAlarmId { get; set; }
        /// <summary>
        /// 规则类型
        /// </summary>
        public WorkFlowAlarmRuleType WorkFlowAlarmRuleType { get; set; }
        /// <summary>
        /// 值
        /// </summary>
        public int Value { get; set; }


        public WorkFlowAlarmRule()
        {

        }

        public WorkFlowAlarmRule(Guid workFlowAlarmId, WorkFlowAlarmRuleType workFlowAlarmRuleType, int value)
        {
            WorkFlowAlarmId = workFlowAlarmId;
            WorkFlowAlarmRuleType = workFlowAlarmRuleType;
            Value = value;
        }

        /// <summary>
        /// The composite key (alarm id, rule type) allows only one rule of each type per alarm. It
        /// is why WorkFlow.UpdateWorkFlowAlarm updates Value on a matching type instead of adding a
        /// second rule.
        /// </summary>
        public override object[] GetKeys()
        {
            return new object[] { WorkFlowAlarmId, WorkFlowAlarmRuleType };
        }


    }
}
