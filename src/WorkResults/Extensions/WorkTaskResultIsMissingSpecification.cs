/*
 * Query-form check matching task results that contain at least one completed work in a null or
 * running status with no executed item.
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
    public class WorkTaskResultIsMissingSpecification : Specification<WorkTaskResult>
    {
        public WorkTaskResultIsMissingSpecification(List<Guid> runningStatuss)
        {
            this.RunningStatuss = runningStatuss;
        }

        public List<Guid> RunningStatuss { get; set; }

        /// <summary>
        /// 执行该规约的转换成表达式的方法
        /// </summary>
        public override Expression<Func<WorkTaskResult, bool>> ToExpression()
        {
            // Unlike WorkTaskResultExtensions.IsMissingResult, the task result's own Status is not
            // checked, and a completed work with no items matches.
            return x => x.Works.Any(w =>
            w.IsCompleted && !w.Items.Any(i => i.ExecTime != null)
            && (w.ResultStatusId == null || (w.ResultStatusId != null && RunningStatuss.Contains(w.ResultStatusId.Value)))
           );
        }
    }
}
