// Stand-in for Volo.Abp.EntityFrameworkCore, which no registry here serves; hands on to EF Core.
using System;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Entities.Auditing;

namespace Volo.Abp.EntityFrameworkCore
{
    /// <summary>
    /// Fills CreationTime on first save, and gives an updated entity a new concurrency stamp after
    /// checking the one it carries, so a stale stamp fails the update.
    /// </summary>
    public abstract class AbpDbContext<TDbContext> : DbContext where TDbContext : DbContext
    {
        protected AbpDbContext(DbContextOptions<TDbContext> options) : base(options)
        {
        }

        public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
        {
            ApplyConcepts();
            return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
        }

        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            ApplyConcepts();
            return base.SaveChanges(acceptAllChangesOnSuccess);
        }

        /// <summary>
        /// Applies only CreationTime and the concurrency stamp. ABP's AbpDbContext also fills
        /// creator and modification audit fields, turns deletes of soft-delete entities into
        /// updates, and publishes entity events on save; this stub does none of that.
        /// </summary>
        private void ApplyConcepts()
        {
            foreach (var entry in ChangeTracker.Entries().ToList())
            {
                if (entry.State == EntityState.Added && entry.Entity is IHasCreationTime created && created.CreationTime == default)
                {
                    created.CreationTime = DateTime.Now;
                }
                if (entry.State == EntityState.Modified && entry.Entity is IHasConcurrencyStamp stamped)
                {
                    entry.Property(nameof(IHasConcurrencyStamp.ConcurrencyStamp)).OriginalValue = stamped.ConcurrencyStamp;
                    stamped.ConcurrencyStamp = Guid.NewGuid().ToString("N");
                }
            }
        }
    }

    public static class AbpEntityTypeBuilderExtensions
    {
        /// <summary>
        /// Extra properties are kept as JSON text; the concurrency stamp is a concurrency token.
        /// </summary>
        public static void ConfigureByConvention(this EntityTypeBuilder builder)
        {
            // Configures only extra properties and the concurrency stamp. ABP's version also maps
            // the auditing, soft-delete and multi-tenancy properties.
            if (typeof(IHasExtraProperties).IsAssignableFrom(builder.Metadata.ClrType))
            {
                builder.Property<ExtraPropertyDictionary>(nameof(IHasExtraProperties.ExtraProperties))
                    .HasConversion(
                        x => JsonSerializer.Serialize(x, (JsonSerializerOptions)null),
                        x => x.IsNullOrEmpty() ? new ExtraPropertyDictionary() : JsonSerializer.Deserialize<ExtraPropertyDictionary>(x, (JsonSerializerOptions)null),
                        new ValueComparer<ExtraPropertyDictionary>(
                            (a, b) => JsonSerializer.Serialize(a, (JsonSerializerOptions)null) == JsonSerializer.Serialize(b, (JsonSerializerOptions)null),
                            x => JsonSerializer.Serialize(x, (JsonSerializerOptions)null).GetHashCode(),
                            x => JsonSerializer.Deserialize<ExtraPropertyDictionary>(JsonSerializer.Serialize(x, (JsonSerializerOptions)null), (JsonSerializerOptions)null)));
            }
            if (typeof(IHasConcurrencyStamp).IsAssignableFrom(builder.Metadata.ClrType))
            {
                builder.Property<string>(nameof(IHasConcurrencyStamp.ConcurrencyStamp)).IsConcurrencyToken().HasMaxLength(40);
            }
        }
    }
}

namespace Volo.Abp.EntityFrameworkCore
{
    public interface IDbContextProvider<TDbContext> where TDbContext : DbContext
    {
        Task<TDbContext> GetDbContextAsync();
    }

    /// <summary>
    /// Hands out the scoped context of the current service scope.
    /// </summary>
    public class DbContextProvider<TDbContext> : IDbContextProvider<TDbContext> where TDbContext : DbContext
    {
        private readonly IServiceProvider _serviceProvider;

        public DbContextProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Resolves the context straight from the service provider, where ABP's provider takes it
        /// from the current unit of work.
        /// </summary>
        public Task<TDbContext> GetDbContextAsync() => Task.FromResult(_serviceProvider.GetRequiredService<TDbContext>());
    }
}
