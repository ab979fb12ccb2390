// Stand-in for Volo.Abp.Guids, which no registry here serves.
using System;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Guids
{
    public interface IGuidGenerator
    {
        Guid Create();
    }

    public class SimpleGuidGenerator : IGuidGenerator, ISingletonDependency
    {
        public Guid Create() => Guid.NewGuid();
    }
}
