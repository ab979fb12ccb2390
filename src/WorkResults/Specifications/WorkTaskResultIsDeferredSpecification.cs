/*
 * Builds a query filter over task results by overdue state, judged against a supplied reference
 * time. A null flag gives a filter that matches every row; true keeps overdue results and false
 * keeps on-time ones.
 */
using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.SopWork.WorkResults.Specifications
{
    /// <summary>
    /// 任务是否逾期规约
    /// </summary>
    public class WorkTaskResultIsDeferredSpecification : Specification<WorkTaskResult>
    {
        public DateTime Now { get; set; }
        public bool? IsDeferred { get; set; }

        public WorkTaskResultIsDeferredSpecification(DateTime now, bool? isDeferred = null)
        {
            Now = now;
            IsDeferred = isDeferred;
        }

        public override Expression<Func<WorkTaskResult, bool>> ToExpression()
        {
            if (!IsDeferred.HasValue)
            {
                return o => true;
            }

            if (IsDeferred.Value)
            {
                // Overdue means finished after the planned end, or still unfinished while Now is
                // past it; e.g. plan end 10:00, no end time and Now 11:00 matches.
                return x => (x.EndTime.HasValue && x.EndTime.Value > x.PlanEndTime) || (!x.EndTime.HasValue && Now > x.PlanEndTime);
            }
            else
            {
                // This is the exact complement of the overdue case, with a tie on the planned end
                // counting as on time.
                return x => (x.EndTime.HasValue && x.EndTime.Value <= x.PlanEndTime) || (!x.EndTime.HasValue && Now <= x.PlanEndTime);
            }

        }
    }
}
