/*
 * Event data holding a work task result id and a nullable tenant id.
 */
using System;

namespace Jalrinix.SopWork.WorkTaskResults.Etos
{
    public class WorkTaskResultCompleteEto
    {
        public Guid? TenantId { get; set; }

        public Guid WorkTaskResultId { get; set; }
    }
}
