/*
 * Query-form check for a missed work result: completed, with a finish time, in a null or running
 * status, and with no executed item at all.
 */
using global::Volo.Abp.Specifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    /// <summary>
    /// 是否遗漏
    /// </summary>
    public class WorkResultIsMissingSpecification : Specification<WorkResult>
    {
        public WorkResultIsMissingSpecification(List<Guid> runningStatuss)
        {
            this.RunningStatuss = runningStatuss;
        }

        public List<Guid> RunningStatuss { get; set; }

        /// <summary>
        /// 执行该规约的转换成表达式的方法
        /// </summary>
        public override Expression<Func<WorkResult, bool>> ToExpression()
        {
            // Unlike IsMissingResult, one executed item excludes the result, e.g. items executed,
            // not executed: no match; empty Items match.
            return x => x.FinishTime != null && x.IsCompleted
            && (x.ResultStatusId == null || (x.ResultStatusId != null && RunningStatuss.Contains(x.ResultStatusId.Value)))
            && !x.Items.Any(i => i.ExecTime != null);
        }
    }
}
