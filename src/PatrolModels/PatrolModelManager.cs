using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Services;

namespace Jalrinix.SopWork.PatrolModels
{
    public interface IPatrolModelManager : IDomainService
    {
        Task<string> GetMaxCode(string title = "MODE");
        Task<int> GetMaxSort();
    }

    public class PatrolModelManager : DomainService, IPatrolModelManager
    {
        private readonly IPatrolModelRepository _patrolModelRepository;

        public PatrolModelManager(IPatrolModelRepository patrolModelRepository)
        {
            _patrolModelRepository = patrolModelRepository;
        }

        /// <summary>
        /// Builds a daily sequential code from the prefix, the local date and the highest number of
        /// the codes that already start with it. For example, with "MODE-240315-002" the highest
        /// code for a day, the result is "MODE-240315-003". Two calls at the same moment can get
        /// the same number, and once a day passes 999 codes the suffix grows past three digits.
        /// </summary>
        public async Task<string> GetMaxCode(string title = "MODE")
        {
            var code = $"{title}-{DateTime.Now:yyMMdd}";
            // The highest number among the model codes that start with the prefix, across all models
            // the repository can see; the longest code holds it once the suffix grows.
            var queryable = (await _patrolModelRepository.GetQueryableAsync().ConfigureAwait(false)).Where(s => s.ModelCode.StartsWith(code + "-"));
            var last = await AsyncExecuter.FirstOrDefaultAsync(queryable.OrderByDescending(s => s.ModelCode.Length).ThenByDescending(s => s.ModelCode).Select(s => s.ModelCode)).ConfigureAwait(false);
            int.TryParse(last?.Substring(code.Length + 1), out var num);
            return code + "-" + (num + 1).ToString().PadLeft(3, '0');
        }

        public async Task<int> GetMaxSort()
        {
            // MaxAsync over a nullable SortNum gives null when no model has a sort number, so the
            // first sort value is 0.
            var result = await _patrolModelRepository.MaxAsync(s => s.SortNum).ConfigureAwait(false);
            return result == null ? 0 : result.Value + 1;
        }
    }
}
