// Stand-in for Volo.Abp.BlobStoring, which no registry here serves: blobs are files under a base
// folder (configuration key "BlobStoring:BaseFolder"), one sub-folder per container name.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Modularity;

namespace Volo.Abp.BlobStoring
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BlobContainerNameAttribute : Attribute
    {
        public string Name { get; }

        public BlobContainerNameAttribute(string name)
        {
            Name = name;
        }
    }

    public interface IBlobContainer<TContainer> where TContainer : class
    {
        /// <summary>
        /// Only byte-array saving and reading exist here, whereas ABP's container also works with
        /// streams and can delete blobs and check whether they exist.
        /// </summary>
        Task SaveAsync(string name, byte[] bytes, bool overrideExisting = false, CancellationToken cancellationToken = default);

        Task<byte[]> GetAllBytesOrNullAsync(string name, CancellationToken cancellationToken = default);
    }

    public class FileBlobContainer<TContainer> : IBlobContainer<TContainer> where TContainer : class
    {
        private readonly string _folder;

        public FileBlobContainer(IConfiguration configuration)
        {
            var baseFolder = configuration["BlobStoring:BaseFolder"];
            if (baseFolder.IsNullOrWhiteSpace())
            {
                baseFolder = Path.Combine(AppContext.BaseDirectory, "blobs");
            }
            var containerName = typeof(TContainer).GetCustomAttribute<BlobContainerNameAttribute>()?.Name ?? typeof(TContainer).FullName;
            _folder = Path.Combine(baseFolder, containerName);
        }

        public async Task SaveAsync(string name, byte[] bytes, bool overrideExisting = false, CancellationToken cancellationToken = default)
        {
            var path = Path.Combine(_folder, name);
            if (!overrideExisting && File.Exists(path))
            {
                // This stub throws a plain AbpException, where ABP throws its
                // BlobAlreadyExistsException.
                throw new AbpException($"Saving BLOB '{name}' does already exist in the container!");
            }
            Directory.CreateDirectory(_folder);
            await File.WriteAllBytesAsync(path, bytes, cancellationToken);
        }

        public async Task<byte[]> GetAllBytesOrNullAsync(string name, CancellationToken cancellationToken = default)
        {
            var path = Path.Combine(_folder, name);
            return File.Exists(path) ? await File.ReadAllBytesAsync(path, cancellationToken) : null;
        }
    }

    public class AbpBlobStoringModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddTransient(typeof(IBlobContainer<>), typeof(FileBlobContainer<>));
        }
    }
}
