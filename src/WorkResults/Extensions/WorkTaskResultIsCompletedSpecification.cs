/*
 * Query-form twin of the IsCompleted extension, matching task results whose Status is Completed,
 * CompletedWithDeviation or Signed.
 */
using global::Volo.Abp.Specifications;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    public class WorkTaskResultIsCompletedSpecification : Specification<WorkTaskResult>
    {
        public WorkTaskResultIsCompletedSpecification()
        {
        }

        public override Expression<Func<WorkTaskResult, bool>> ToExpression()
        {
            // Rebuilt on each call and captured by the expression; keep it identical to the list
            // in WorkTaskResultExtensions.IsCompleted.
            List<WorkResultStatus> stateList = new List<WorkResultStatus>()
            {
                WorkResultStatus.Completed,
                WorkResultStatus.CompletedWithDeviation,
                WorkResultStatus.Signed
            };

            return x => stateList.Contains(x.Status);
        }
    }
}
