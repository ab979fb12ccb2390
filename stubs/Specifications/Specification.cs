// Stand-in for Volo.Abp.Specifications, which no registry here serves.
using System;
using System.Linq.Expressions;
using Volo.Abp.Modularity;

namespace Volo.Abp.Specifications
{
    public abstract class Specification<T>
    {
        public abstract Expression<Func<T, bool>> ToExpression();

        public virtual bool IsSatisfiedBy(T obj)
        {
            return ToExpression().Compile()(obj);
        }
    }

    public class AbpSpecificationsModule : AbpModule
    {
    }
}
