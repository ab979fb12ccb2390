/*
 * Empty ABP module, declaring no dependencies and configuring no services.
 */
using Volo.Abp.Modularity;

namespace Jalrinix.SopWork
{
    public class SopWorkDomainSharedModule : AbpModule
    {
    }
}
