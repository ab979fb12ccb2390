/*
 * Contract for pushing a WorkResult as an event. ITransientDependency makes ABP register it as a
 * transient service.
 */
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;

namespace Jalrinix.SopWork.PushEsc
{
    public interface IEscWorkResultEventPusher : ITransientDependency
    {
        Task PushAsync(Jalrinix.SopWork.WorkResults.WorkResult input, bool ignoreException = true);
    }
}
