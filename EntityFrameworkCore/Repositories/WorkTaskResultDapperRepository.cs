/*
 * Runs SQL through Dapper on the EF Core connection and transaction, for task-result statistics
 * and for the audit list. Where builds one WHERE clause and its parameters, shared by the audit
 * count and list so both match the same rows. The list finds matching ids in SQL, then loads,
 * sorts and pages the entities through the injected task result repository. The statistics come
 * from one grouped query over work results.
 */
using Dapper;
using Jalrinix.SopWork.WorkResults;
using Jalrinix.SopWork.WorkResults.Models;
using Volo.Abp.Domain.Repositories.Dapper;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.SopWork.EntityFrameworkCore.Repositories
{
    /// <summary>
    /// Parameterised SQL through Dapper; SQLite keeps a Guid as upper-case text. The audit filters
    /// mean what they mean in EfCoreWorkTaskResultRepository.
    /// </summary>
    public class WorkTaskResultDapperRepository : DapperRepository<SopWorkDbContext>, IWorkTaskResultDapperRepository
    {
        /// <summary>
        /// Table names carry the configured prefix and are interpolated into the SQL text; only
        /// values go through parameters.
        /// </summary>
        private static readonly string TaskResults = SopWorkDbProperties.DbTablePrefix + "WorkTaskResults";
        private static readonly string Works = SopWorkDbProperties.DbTablePrefix + "WorkResults";
        private static readonly string Items = SopWorkDbProperties.DbTablePrefix + "WorkResultItems";
        private static readonly string Executors = SopWorkDbProperties.DbTablePrefix + "WorkExecutors";

        private readonly IWorkTaskResultRepository _workTaskResultRepository;

        public WorkTaskResultDapperRepository(IDbContextProvider<SopWorkDbContext> dbContextProvider,
            IWorkTaskResultRepository workTaskResultRepository) : base(dbContextProvider)
        {
            _workTaskResultRepository = workTaskResultRepository;
        }

        public async Task<List<WorkTaskResultStatForListModel>> GetStatsForListAsync(List<Guid> workTaskResultIds)
        {
            // Gives one row per task result that has works: WorksCount counts them, and
            // StopDeviceCount counts completed works that have a result status and no item with an
            // ExecTime.
            var sql = $@"SELECT w.WorkTaskResultId AS Id, COUNT(*) AS WorksCount,
                SUM(CASE WHEN w.IsCompleted = 1 AND w.ResultStatusId IS NOT NULL
                    AND NOT EXISTS (SELECT 1 FROM {Items} i WHERE i.WorkResultId = w.Id AND i.ExecTime IS NOT NULL) THEN 1 ELSE 0 END) AS StopDeviceCount
                FROM {Works} w WHERE w.WorkTaskResultId IN @ids GROUP BY w.WorkTaskResultId";
            // Ids go in as upper-case text to match the stored keys, and the returned text ids are
            // parsed back into Guids for lookup.
            var rows = (await (await GetDbConnectionAsync()).QueryAsync<StatRow>(sql, new { ids = Keys(workTaskResultIds) }, await GetDbTransactionAsync()))
                .ToDictionary(x => Guid.Parse(x.Id));
            // Output follows the input order, with one entry per requested id; an id without works
            // gets zero for both counts. Example: ids A and B, where A has three works and one of
            // them is counted, give A 3 and 1 and B 0 and 0. The counts arrive as 64-bit integers,
            // hence the long fields and the casts.
            return workTaskResultIds.Select(id => new WorkTaskResultStatForListModel
            {
                WorkTaskResultId = id,
                WorksCount = (int)(rows.GetValueOrDefault(id)?.WorksCount ?? 0),
                StopDeviceCount = (int)(rows.GetValueOrDefault(id)?.StopDeviceCount ?? 0)
            }).ToList();
        }

        public async Task<List<WorkTaskResult>> GetListForAuditListAsync(string? filter = null, string? businessType = null, Guid? workFlowId = null,
            List<Guid>? organizationUnitIds = null, List<Guid>? userIds = null, DateTime? planBeginTime = null, DateTime? planEndTime = null,
            DateTime? beginTime = null, DateTime? endTime = null, bool? isAbnormal = null, bool? isMissing = null, bool? isDeferred = null,
            List<int>? status = null, List<Guid>? ids = null, bool includeDetails = true, string? sorting = null, int skipCount = 0,
            int maxResultCount = int.MaxValue, CancellationToken cancellationToken = default)
        {
            var (where, parameters) = Where(filter, businessType, workFlowId, organizationUnitIds, userIds, planBeginTime, planEndTime,
                beginTime, endTime, isAbnormal, isMissing, isDeferred, status, ids);
            var found = (await (await GetDbConnectionAsync()).QueryAsync<string>(
                new CommandDefinition($"SELECT r.Id FROM {TaskResults} r{where}", parameters, await GetDbTransactionAsync(), cancellationToken: cancellationToken)))
                .Select(Guid.Parse).ToList();
            // With EfCoreWorkTaskResultRepository, an empty ids list leaves the ids condition out
            // and would return every task result, so no match returns early. Sorting and paging
            // happen in that second query, over the found ids.
            return found.Count == 0 ? new List<WorkTaskResult>() : await _workTaskResultRepository.GetListAsync(ids: found,
                includeDetails: includeDetails, sorting: sorting, skipCount: skipCount, maxResultCount: maxResultCount);
        }

        public async Task<int> GetCountForAuditListAsync(string? filter = null, string? businessType = null, Guid? workFlowId = null,
            List<Guid>? organizationUnitIds = null, List<Guid>? userIds = null, DateTime? planBeginTime = null, DateTime? planEndTime = null,
            DateTime? beginTime = null, DateTime? endTime = null, bool? isAbnormal = null, bool? isMissing = null, bool? isDeferred = null,
            List<int>? status = null, List<Guid>? ids = null, CancellationToken cancellationToken = default)
        {
            var (where, parameters) = Where(filter, businessType, workFlowId, organizationUnitIds, userIds, planBeginTime, planEndTime,
                beginTime, endTime, isAbnormal, isMissing, isDeferred, status, ids);
            // Counts with the same clause in one scalar query, without loading any entities.
            return await (await GetDbConnectionAsync()).ExecuteScalarAsync<int>(
                new CommandDefinition($"SELECT COUNT(*) FROM {TaskResults} r{where}", parameters, await GetDbTransactionAsync(), cancellationToken: cancellationToken));
        }

        private static (string, DynamicParameters) Where(string? filter, string? businessType, Guid? workFlowId, List<Guid>? organizationUnitIds,
            List<Guid>? userIds, DateTime? planBeginTime, DateTime? planEndTime, DateTime? beginTime, DateTime? endTime,
            bool? isAbnormal, bool? isMissing, bool? isDeferred, List<int>? status, List<Guid>? ids)
        {
            var conditions = new List<string>();
            var parameters = new DynamicParameters();
            // Adds a fragment only when its condition holds, and binds a parameter only when a
            // name is given, so fragments without parameters, such as the abnormal and missing
            // checks, add text alone.
            void Add(bool condition, string sql, string name = null, object value = null)
            {
                if (!condition)
                {
                    return;
                }
                conditions.Add(sql);
                if (name != null)
                {
                    parameters.Add(name, value);
                }
            }
            // An item counts as abnormal here when it has an ExecTime and its Level is neither 0
            // nor 5. The fragment correlates on r.Id and is reused, negated, for isAbnormal false.
            var abnormal = $"EXISTS (SELECT 1 FROM {Works} w JOIN {Items} i ON i.WorkResultId = w.Id WHERE w.WorkTaskResultId = r.Id AND i.ExecTime IS NOT NULL AND i.Level <> 5 AND i.Level <> 0)";

            // SQLite's instr returns the 1-based position of the text, or 0, so > 0 is a
            // case-sensitive substring test on any of the five fields.
            Add(!filter.IsNullOrWhiteSpace(), "(instr(r.TaskResultName, @filter) > 0 OR instr(r.WorkTaskName, @filter) > 0 OR instr(r.WorkFlowName, @filter) > 0"
                + " OR instr(r.BusinessName, @filter) > 0 OR instr(r.BusinessCode, @filter) > 0)", "filter", filter);
            Add(!businessType.IsNullOrWhiteSpace(), "r.BusinessType = @businessType", "businessType", businessType);
            Add(workFlowId.HasValue, "r.WorkFlowId = @workFlowId", "workFlowId", Key(workFlowId));
            Add(!organizationUnitIds.IsNullOrEmpty(), "r.ExecDepartmentId IN @organizationUnitIds", "organizationUnitIds", Keys(organizationUnitIds));
            Add(!userIds.IsNullOrEmpty(), $"EXISTS (SELECT 1 FROM {Executors} e WHERE e.WorkTaskResultId = r.Id AND e.ExecutorId IN @userIds)", "userIds", Keys(userIds));
            Add(planBeginTime.HasValue, "r.PlanBeginTime >= @planBeginTime", "planBeginTime", planBeginTime);
            Add(planEndTime.HasValue, "r.PlanEndTime <= @planEndTime", "planEndTime", planEndTime);
            Add(beginTime.HasValue, "r.BeginTime >= @beginTime", "beginTime", beginTime);
            Add(endTime.HasValue, "r.EndTime <= @endTime", "endTime", endTime);
            Add(isAbnormal == true, abnormal);
            Add(isAbnormal == false, "NOT " + abnormal);
            // Missing means some completed work has no result status and no executed item.
            Add(isMissing == true, $@"EXISTS (SELECT 1 FROM {Works} w WHERE w.WorkTaskResultId = r.Id AND w.IsCompleted = 1 AND w.ResultStatusId IS NULL
                AND NOT EXISTS (SELECT 1 FROM {Items} i WHERE i.WorkResultId = w.Id AND i.ExecTime IS NOT NULL))");
            // Not missing means every work is completed and either has a result status or has no
            // item left without an ExecTime; a task result with no works passes.
            Add(isMissing == false, $@"NOT EXISTS (SELECT 1 FROM {Works} w WHERE w.WorkTaskResultId = r.Id AND NOT (w.IsCompleted = 1
                AND (w.ResultStatusId IS NOT NULL OR NOT EXISTS (SELECT 1 FROM {Items} i WHERE i.WorkResultId = w.Id AND i.ExecTime IS NULL))))");
            // Deferred compares the actual end with the planned end, or the current local time
            // while unfinished. Only one of these two lines can run, so @now is bound once.
            Add(isDeferred == true, "((r.EndTime IS NOT NULL AND r.EndTime > r.PlanEndTime) OR (r.EndTime IS NULL AND @now > r.PlanEndTime))", "now", DateTime.Now);
            Add(isDeferred == false, "((r.EndTime IS NOT NULL AND r.EndTime <= r.PlanEndTime) OR (r.EndTime IS NULL AND @now <= r.PlanEndTime))", "now", DateTime.Now);
            // Dapper expands a list parameter after IN into one parameter per element.
            Add(!status.IsNullOrEmpty(), "r.Status IN @status", "status", status);
            Add(!ids.IsNullOrEmpty(), "r.Id IN @ids", "ids", Keys(ids));

            // Fragments are joined with AND behind a leading space. Example: filter "pump" plus a
            // workFlowId gives " WHERE (instr(...)) AND r.WorkFlowId = @workFlowId"; with no
            // conditions the string is empty and every row matches.
            return (conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", conditions), parameters);
        }

        /// <summary>
        /// Null stays null; a Guid becomes its hyphenated form in upper case.
        /// </summary>
        private static string Key(Guid? id) => id?.ToString().ToUpperInvariant();

        private static List<string> Keys(List<Guid> ids) => ids?.Select(x => Key(x)).ToList();

        private class StatRow
        {
            public string Id { get; set; }

            public long WorksCount { get; set; }

            public long StopDeviceCount { get; set; }
        }
    }
}
