/*
 * Plain data object carrying a work task result id and an optional tenant id, with no logic.
 */
using System;

namespace Jalrinix.SopWork.WorkResults.Etos
{
    public class SopWorkUserLocationEto
    {
        /// <summary>
        /// 检查结果id(必传)
        /// </summary>
        public Guid WorkTaskResultId { get; set; }

        /// <summary>
        /// 租户id
        /// </summary>
        public Guid? TenantId { get; set; }
    }
}
