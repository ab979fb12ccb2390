// Stand-in for Volo.Abp.Uow, which no registry here serves. Every repository write is saved at
// once, so a unit of work only marks a scope.
using System;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Uow
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface)]
    public class UnitOfWorkAttribute : Attribute
    {
        public bool? IsTransactional { get; set; }

        public UnitOfWorkAttribute() { }

        public UnitOfWorkAttribute(bool isTransactional)
        {
            IsTransactional = isTransactional;
        }
    }

    public interface IUnitOfWork : IDisposable
    {
        Task CompleteAsync(CancellationToken cancellationToken = default);
    }

    public interface IUnitOfWorkManager
    {
        IUnitOfWork Begin(bool requiresNew = false);
    }

    public class UnitOfWorkManager : IUnitOfWorkManager, ISingletonDependency
    {
        public IUnitOfWork Begin(bool requiresNew = false)
        {
            return new UnitOfWork();
        }

        private class UnitOfWork : IUnitOfWork
        {
            public Task CompleteAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

            public void Dispose() { }
        }
    }
}
