/*
 * Repository of DataList by Guid, adding nothing to the generic operations.
 */
using System;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.SopWork.DataLists
{
    public interface IDataListRepository : IRepository<DataList, Guid>
    {
    }
}
