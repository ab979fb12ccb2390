/*
 * Query-form twin of WorkItemResultExtensions.IsAbnormalResult: matches items whose ExecTime is
 * set and whose Level is neither 5 nor 0.
 */
using global::Volo.Abp.Specifications;
using System;
using System.Linq.Expressions;

namespace Jalrinix.SopWork.WorkResults.Extensions
{
    /// <summary>
    /// 是否异常
    /// </summary>
    public class IsAbnormalResultSpecification : Specification<WorkResultItem>
    {
        /// <summary>
        /// 执行该规约的转换成表达式的方法
        /// </summary>
        public override Expression<Func<WorkResultItem, bool>> ToExpression()
        {
            // E.g. ExecTime set and Level 3: matches.
            return item => item.ExecTime != null && item.Level != 5 && item.Level != 0;
        }
    }
}
