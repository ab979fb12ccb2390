/*
 * Query-form twin of the NotDeferred extension: matches task results that ended at or before
 * PlanEndTime, or have no EndTime while the local clock has not passed it.
 */
using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    public class WorkTaskResultNotDeferredSpecification : Specification<WorkTaskResult>
    {
        public WorkTaskResultNotDeferredSpecification()
        {
        }

        public override Expression<Func<WorkTaskResult, bool>> ToExpression()
        {
            return m => m.EndTime.HasValue && m.EndTime.Value <= m.PlanEndTime ||
                !m.EndTime.HasValue && DateTime.Now <= m.PlanEndTime;
        }
    }
}
