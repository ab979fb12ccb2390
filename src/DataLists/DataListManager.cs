/*
 * Records one use of a data list. UseAsync looks up the list by id, raises its UsageCount by one,
 * and saves it at once. If the id is not found, nothing happens.
 */
using System;
using System.Threading.Tasks;
using Volo.Abp.Domain.Services;
using Volo.Abp.Threading;

namespace Jalrinix.SopWork.DataLists
{
    public interface IDataListManager : IDomainService
    {
        /// <summary>
        /// 引用
        /// </summary>
        /// <param name="id"></param>
        Task UseAsync(Guid id);
    }

    public class DataListManager : DomainService, IDataListManager
    {
        private readonly IDataListRepository _dataListRepository;

        public DataListManager(IDataListRepository dataListRepository)
        {
            _dataListRepository = dataListRepository;
        }

        public async Task UseAsync(Guid id)
        {
            // Yields null for an unknown id, which the next check turns into a silent no-op.
            var dataList = await _dataListRepository.FindAsync(id, false);
            if (dataList != null)
            {
                dataList.IncreaseUsageCount(1);
                // The true argument asks for the change to be saved immediately, not left for the
                // end of the unit of work.
                await _dataListRepository.UpdateAsync(dataList, true);
            }
        }
    }
}
