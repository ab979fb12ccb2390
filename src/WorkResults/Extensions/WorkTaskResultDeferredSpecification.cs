/*
 * Query-form twin of the Deferred extension: matches task results whose EndTime is after
 * PlanEndTime, or which have no EndTime while the local clock is past PlanEndTime.
 */
using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    public class WorkTaskResultDeferredSpecification : Specification<WorkTaskResult>
    {
        public WorkTaskResultDeferredSpecification()
        {
        }

        public override Expression<Func<WorkTaskResult, bool>> ToExpression()
        {
            return x => x.EndTime.HasValue && x.EndTime.Value > x.PlanEndTime ||
                !x.EndTime.HasValue && DateTime.Now > x.PlanEndTime;
        }
    }
}
