/*
 * Matches task results in which every work is completed and either has a status id outside the
 * running list or has all items executed.
 */
using global::Volo.Abp.Specifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    /// <summary>
    /// 是否未遗漏
    /// </summary>
    public class WorkTaskResultNotMissingSpecification : Specification<WorkTaskResult>
    {
        public WorkTaskResultNotMissingSpecification(List<Guid> runningStatuss)
        {
            this.RunningStatuss = runningStatuss;
        }

        public List<Guid> RunningStatuss { get; set; }

        /// <summary>
        /// 执行该规约的转换成表达式的方法
        /// </summary>
        public override Expression<Func<WorkTaskResult, bool>> ToExpression()
        {
            // Empty Works matches, since All over nothing is true; one uncompleted work excludes
            // the result, though that work alone would not match
            // WorkTaskResultIsMissingSpecification either.
            return x => x.Works.All(w =>
            w.IsCompleted &&
            ((w.ResultStatusId != null && !RunningStatuss.Contains(w.ResultStatusId.Value)) || w.Items.All(i => i.ExecTime != null))
           );
        }
    }
}
