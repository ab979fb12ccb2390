/*
 * Maps the SopWork domain types to tables for Entity Framework Core. Each DbSet property registers
 * an entity. OnModelCreating then declares composite keys for four of them and walks every mapped
 * type that derives from Entity. For each such type it sets a prefixed table name in
 * SopWorkDbProperties.DbSchema, applies the ABP conventions and makes non-key string columns
 * optional. The keys are declared before that loop so the loop already sees those columns as keys
 * and leaves them required.
 */
using Jalrinix.SopWork.Commons;
using Jalrinix.SopWork.DataLists;
using Jalrinix.SopWork.PatrolItems;
using Jalrinix.SopWork.PatrolModels;
using Jalrinix.SopWork.Tagging;
using Jalrinix.SopWork.WorkFlows;
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.WorkResults.WorkOrders;
using Jalrinix.SopWork.Works;
using Jalrinix.SopWork.WorkTasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Entities;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore
{
    /// <summary>
    /// Every entity of the domain layer, in tables named from SopWorkDbProperties.
    /// </summary>
    public class SopWorkDbContext : AbpDbContext<SopWorkDbContext>
    {
        /// <summary>
        /// By convention EF Core names each table after its DbSet property, e.g. WorkTasks, and
        /// that name is what the loop in OnModelCreating prefixes.
        /// </summary>
        public DbSet<BaseData> BaseData { get; set; }
        public DbSet<DataList> DataLists { get; set; }
        public DbSet<DataListItem> DataListItems { get; set; }
        public DbSet<PatrolItem> PatrolItems { get; set; }
        public DbSet<PatrolItemWarn> PatrolItemWarns { get; set; }
        public DbSet<PatrolModel> PatrolModels { get; set; }
        public DbSet<PatrolModelItem> PatrolModelItems { get; set; }
        public DbSet<PatrolModelItemWarn> PatrolModelItemWarns { get; set; }
        public DbSet<Tag> Tags { get; set; }
        public DbSet<WorkFlow> WorkFlows { get; set; }
        public DbSet<WorkFlowPoint> WorkFlowPoints { get; set; }
        public DbSet<WorkFlowTag> WorkFlowTags { get; set; }
        public DbSet<WorkFlowAlarm> WorkFlowAlarms { get; set; }
        public DbSet<WorkFlowAlarmRule> WorkFlowAlarmRules { get; set; }
        public DbSet<WorkFlowAlarmRecord> WorkFlowAlarmRecords { get; set; }
        public DbSet<WorkFlowSnapshot> WorkFlowSnapshots { get; set; }
        public DbSet<Work> Works { get; set; }
        public DbSet<WorkItem> WorkItems { get; set; }
        public DbSet<WorkItemWarn> WorkItemWarns { get; set; }
        public DbSet<WorkTask> WorkTasks { get; set; }
        public DbSet<WorkTaskResult> WorkTaskResults { get; set; }
        public DbSet<WorkPoint> WorkPoints { get; set; }
        public DbSet<WorkResult> WorkResults { get; set; }
        public DbSet<WorkResultItem> WorkResultItems { get; set; }
        public DbSet<WorkResultItemRecord> WorkResultItemRecords { get; set; }
        public DbSet<WorkResultWorkOrderRecord> WorkResultWorkOrderRecords { get; set; }
        public DbSet<WorkExecutor> WorkExecutors { get; set; }
        public DbSet<WorkExecutorPause> WorkExecutorPauses { get; set; }
        public DbSet<WorkTeamWorker> WorkTeamWorkers { get; set; }
        public DbSet<WorkTaskResultAttachment> WorkTaskResultAttachments { get; set; }
        public DbSet<WorkTaskResultStatistics> WorkTaskResultStatistics { get; set; }

        /// <summary>
        /// The options, including the SQLite provider, come from the AddDbContext call in
        /// SopWorkEntityFrameworkCoreModule.
        /// </summary>
        public SopWorkDbContext(DbContextOptions<SopWorkDbContext> options) : base(options)
        {
        }

        protected override void OnModelCreating(ModelBuilder builder)
        {
            // Base configuration runs first, so the settings below are applied on top of it and
            // are not overwritten by it.
            base.OnModelCreating(builder);

            // Keyed by list and name, so two items of one list cannot share a name. The next three
            // entities are keyed by pairs in the same way, e.g. one order record per result and
            // work order code.
            builder.Entity<DataListItem>().HasKey(x => new { x.DataListId, x.Name });
            builder.Entity<WorkFlowAlarmRule>().HasKey(x => new { x.WorkFlowAlarmId, x.WorkFlowAlarmRuleType });
            builder.Entity<WorkFlowTag>().HasKey(x => new { x.WorkFlowId, x.TagId });
            builder.Entity<WorkResultWorkOrderRecord>().HasKey(x => new { x.WorkResultId, x.WorkOrderCode });

            // ToList snapshots the entity types, so the model is not being enumerated while the
            // loop configures it.
            foreach (var entityType in builder.Model.GetEntityTypes().Where(x => typeof(Entity).IsAssignableFrom(x.ClrType)).ToList())
            {
                var entity = builder.Entity(entityType.ClrType);
                // Only BaseData takes DbTableBase, and every other type takes DbTablePrefix.
                var prefix = entityType.ClrType == typeof(BaseData) ? SopWorkDbProperties.DbTableBase : SopWorkDbProperties.DbTablePrefix;
                // GetTableName returns the name EF Core has assigned so far, so WorkTasks becomes
                // DbTablePrefix + "WorkTasks".
                entity.ToTable(prefix + entityType.GetTableName(), SopWorkDbProperties.DbSchema);
                entity.ConfigureByConvention();
                // The nullable annotations mark every plain string as required; the columns stay optional.
                foreach (var property in entityType.GetProperties().Where(x => x.ClrType == typeof(string) && !x.IsKey()))
                {
                    // Key strings are skipped because a key column cannot be optional, so
                    // DataListItem.Name stays required while non-key strings become nullable.
                    entity.Property(property.Name).IsRequired(false);
                }
            }
        }
    }
}
