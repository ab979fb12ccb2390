// Stand-in for Volo.Abp.Settings and Volo.Abp.SettingManagement, which no registry here serves: a
// setting's value is configuration key "Settings:<name>", else its definition's default.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Modularity;
using Volo.Abp.Settings;

namespace Volo.Abp.Settings
{
    public class SettingDefinition
    {
        public string Name { get; }

        public string DefaultValue { get; set; }

        public SettingDefinition(string name, string defaultValue = null)
        {
            Name = name;
            DefaultValue = defaultValue;
        }
    }

    public interface ISettingDefinitionContext
    {
        void Add(params SettingDefinition[] definitions);
    }

    public interface ISettingDefinitionProvider
    {
        void Define(ISettingDefinitionContext context);
    }

    public abstract class SettingDefinitionProvider : ISettingDefinitionProvider, ITransientDependency
    {
        public abstract void Define(ISettingDefinitionContext context);
    }
}

namespace Volo.Abp.SettingManagement
{
    public interface ISettingManager
    {
        Task<string> GetOrNullForCurrentTenantAsync(string name);
    }

    public class SettingManager : ISettingManager, ISettingDefinitionContext, ITransientDependency
    {
        private readonly IConfiguration _configuration;
        private readonly Dictionary<string, SettingDefinition> _definitions = new Dictionary<string, SettingDefinition>();

        public SettingManager(IConfiguration configuration, IEnumerable<ISettingDefinitionProvider> providers)
        {
            _configuration = configuration;
            foreach (var provider in providers)
            {
                provider.Define(this);
            }
        }

        public void Add(params SettingDefinition[] definitions)
        {
            foreach (var definition in definitions)
            {
                _definitions[definition.Name] = definition;
            }
        }

        public Task<string> GetOrNullForCurrentTenantAsync(string name)
        {
            // Reads no stored or per-tenant value, unlike ABP's setting manager, which reads the
            // current tenant's stored value before falling back.
            return Task.FromResult(_configuration["Settings:" + name] ?? _definitions.GetValueOrDefault(name)?.DefaultValue);
        }
    }

    public class AbpSettingManagementDomainModule : AbpModule
    {
    }
}
