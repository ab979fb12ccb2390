/*
 * Builds a Status filter for work task results from an optional status and a list of Guids. No
 * status matches every row; InProcess instead keeps rows whose WorkflowInstanceId is one of the
 * Guids, without checking Status; any other status matches by equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.SopWork.WorkResults.Specifications
{
    public class WorkTaskResultStateSpecification : Specification<WorkTaskResult>
    {
        public WorkTaskResultStateSpecification(WorkResultStatus? state, List<Guid> auditIds)
        {
            this.State = state;
            this.AuditIds = auditIds;
        }

        public WorkResultStatus? State { get; set; }

        public List<Guid> AuditIds { get; set; }

        public override Expression<Func<WorkTaskResult, bool>> ToExpression()
        {
            // Runs before the null check, so AuditIds must be non-null in every case;
            // Guid.ToString yields the lowercase hyphenated form WorkflowInstanceId must use to
            // match.
            var auditIds = AuditIds.Select(x => x.ToString()).ToList();
            Expression<Func<WorkTaskResult, bool>> expression = o => true;

            if (State == null)
            {
                return expression;
            }
            if (State != WorkResultStatus.InProcess)
            {
                Expression<Func<WorkTaskResult, bool>> x = o => o.Status == State;
                expression = expression.And(x);
            }

            if (State == WorkResultStatus.InProcess)
            {
                Expression<Func<WorkTaskResult, bool>> x = o => auditIds.Contains(o.WorkflowInstanceId);
                expression = expression.And(x);
            }

            return expression;
        }
    }
}
