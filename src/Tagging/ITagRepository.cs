using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Repositories;
using System.Threading.Tasks;
using System.Threading;

namespace Jalrinix.SopWork.Tagging
{
    /// <summary>
    /// 标签仓储
    /// </summary>
    public interface ITagRepository : IRepository<Tag, Guid>
    {
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="filterText"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="sorting"></param>
        /// <param name="maxResultCount"></param>
        /// <param name="skipCount"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<List<Tag>> GetListAsync(string? filterText = null, string? name = null,
            string? description = null,
            string? sorting = null, int maxResultCount = int.MaxValue, int skipCount = 0,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// 获取数量
        /// </summary>
        /// <param name="filterText"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<long> GetCountAsync(string? filterText = null, string? name = null,
            string? description = null,
            CancellationToken cancellationToken = default);
    }
}
