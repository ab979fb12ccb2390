// Stand-in for Volo.Abp.MultiTenancy, which no registry here serves.
using System;

namespace Volo.Abp.MultiTenancy
{
    public interface IMultiTenant
    {
        Guid? TenantId { get; }
    }
}
