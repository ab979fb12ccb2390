// Stand-in for Volo.Abp.Json, which no registry here serves; hands on to System.Text.Json.
using System.Text.Json;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Json
{
    public interface IJsonSerializer
    {
        T Deserialize<T>(string jsonString);
    }

    public class SystemTextJsonSerializer : IJsonSerializer, ITransientDependency
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions(JsonSerializerDefaults.Web);

        public T Deserialize<T>(string jsonString) => JsonSerializer.Deserialize<T>(jsonString, Options);
    }
}
