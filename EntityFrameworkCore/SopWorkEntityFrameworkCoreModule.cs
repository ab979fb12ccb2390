using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Jalrinix.SopWork.EntityFrameworkCore
{
    /// <summary>
    /// The data layer on SQLite: the connection string named SopWorkDbProperties.ConnectionStringName
    /// comes from configuration, and the schema is created at start when it is missing.
    /// </summary>
    [DependsOn(typeof(SopWorkDomainModule))]
    public class SopWorkEntityFrameworkCoreModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            var connectionString = context.Services.GetConfiguration().GetConnectionString(SopWorkDbProperties.ConnectionStringName);
            context.Services.AddDbContext<SopWorkDbContext>(options => options.UseSqlite(connectionString));
            context.Services.AddTransient(typeof(IDbContextProvider<>), typeof(DbContextProvider<>));
        }

        public override void OnApplicationInitialization(ApplicationInitializationContext context)
        {
            using var scope = context.ServiceProvider.CreateScope();
            scope.ServiceProvider.GetRequiredService<SopWorkDbContext>().Database.EnsureCreated();
        }
    }
}
