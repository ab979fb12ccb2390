/*
 * Root module of the example, whose dependency brings in the SQLite data layer.
 */
using Jalrinix.SopWork.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Jalrinix.SopWork.Example
{
    [DependsOn(typeof(SopWorkEntityFrameworkCoreModule))]
    public class SopWorkExampleModule : AbpModule
    {
    }
}
