/*
 * Declares the domain module's dependencies on the ABP domain, blob storing, setting management,
 * specifications and shared modules, and sets up distributed entity events for WorkTaskResult.
 */
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.WorkResults.Etos;
using Volo.Abp.BlobStoring;
using Volo.Abp.Domain;
using Volo.Abp.Domain.Entities.Events.Distributed;
using Volo.Abp.Modularity;
using Volo.Abp.SettingManagement;
using Volo.Abp.Specifications;

namespace Jalrinix.SopWork
{
    [DependsOn(
        typeof(AbpDddDomainModule),
        typeof(AbpBlobStoringModule),
        typeof(AbpSettingManagementDomainModule),
        typeof(SopWorkDomainSharedModule),
        typeof(AbpSpecificationsModule)
    )]
    public class SopWorkDomainModule : AbpModule
    {
        
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            Configure<AbpDistributedEntityEventOptions>(options =>
            {
                // AutoEventSelectors makes ABP publish distributed events when WorkTaskResult
                // entities are created, updated or deleted, and the EtoMapping sends
                // WorkTaskResultEto as their payload instead of the entity.
                options.AutoEventSelectors.Add<WorkTaskResult>();
                options.EtoMappings.Add<WorkTaskResult, WorkTaskResultEto>();
            });
        }
    }
}
