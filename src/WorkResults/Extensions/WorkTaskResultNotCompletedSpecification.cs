/*
 * Query-form twin of the NotCompleted extension, matching task results whose Status is UnStart or
 * InProcess.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    public class WorkTaskResultNotCompletedSpecification : Specification<WorkTaskResult>
    {
        public WorkTaskResultNotCompletedSpecification()
        {
        }

        public override Expression<Func<WorkTaskResult, bool>> ToExpression()
        {
            // Keep identical to WorkTaskResultExtensions.NotCompleted; a status outside both this
            // and the completed list matches neither specification.
            List<WorkResultStatus> stateList = new List<WorkResultStatus>()
            {
                WorkResultStatus.UnStart,
                WorkResultStatus.InProcess
            };

            return x => stateList.Contains(x.Status);
        }
    }
}
