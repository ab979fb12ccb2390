using System;
using System.Collections.Generic;
using Volo.Abp.Domain.Repositories;
using Jalrinix.SopWork.PatrolModels;
using System.Threading.Tasks;
using Jalrinix.SopWork.WorkResults.Models;

namespace Jalrinix.SopWork.WorkResults
{
    /// <summary>
    /// 工作结果仓储
    /// </summary>
    public interface IWorkResultRepository : IRepository<WorkResult, Guid>
    {
        /// <summary>
        /// 获取数量
        /// </summary>
        /// <param name="workFlowId">工作流标识</param>
        /// <param name="workFlowPointId">节点标识</param>
        /// <param name="workTaskId">作业标识</param>
        /// <param name="workId">标准作业标识</param>
        /// <param name="workTaskResultId">任务结果标识</param>
        /// <param name="modelType">模型类型</param>
        /// <param name="objectId">资产</param>
        /// <param name="objectInstanceId">资产实例标识</param>
        /// <param name="objectInstanceCode">资产实例编码</param>
        /// <param name="unlockType">解锁类型</param>
        /// <param name="executorId">执行人</param>
        /// <param name="status">状态</param>
        /// <param name="isCompleted">是否完成</param>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="keyWords">关键字</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="assetIds">背景标识（对应表FmstResource的ID）</param>
        /// <returns></returns>
        Task<int> GetCountAsync(Guid? workFlowId, Guid? workFlowPointId, Guid? workTaskId, Guid? workId, Guid? workTaskResultId,
            PatrolModelType? modelType, Guid? objectId, Guid? objectInstanceId, string? objectInstanceCode,
            int? unlockType, Guid? executorId, int? status, bool? isCompleted, DateTime? beginTime, DateTime? endTime,
            string keyWords, string? businessType = null, List<Guid>? assetIds = null);
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="workFlowId">工作流标识</param>
        /// <param name="workFlowPointId">节点标识</param>
        /// <param name="workTaskId">作业标识</param>
        /// <param name="workId">标准作业标识</param>
        /// <param name="workTaskResultId">任务结果标识</param>
        /// <param name="modelType">模型类型</param>
        /// <param name="objectId">资产</param>
        /// <param name="objectInstanceId">资产实例标识</param>
        /// <param name="objectInstanceCode">资产实例编码</param>
        /// <param name="unlockType">解锁类型</param>
        /// <param name="executorId">执行人</param>
        /// <param name="status">状态</param>
        /// <param name="isCompleted">是否完成</param>
        /// <param name="beginTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="keyWords">关键字</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="assetIds">背景标识（对应表FmstResource的ID）</param>
        /// <param name="sorting"></param>
        /// <param name="skipCount"></param>
        /// <param name="maxResultCount"></param>
        /// <returns></returns>
        Task<List<WorkResult>> GetListAsync(Guid? workFlowId, Guid? workFlowPointId, Guid? workTaskId, Guid? workId, Guid? workTaskResultId,
            PatrolModelType? modelType, Guid? objectId, Guid? objectInstanceId, string? objectInstanceCode,
            int? unlockType, Guid? executorId, int? status, bool? isCompleted, DateTime? beginTime, DateTime? endTime,
            string keyWords, string? businessType = null, List<Guid>? assetIds = null,
            string? sorting = null, int skipCount = 0, int maxResultCount = int.MaxValue
            );

        /// <summary>
        /// 请求结果模型
        /// </summary>
        /// <param name="objectInstanceId"></param>
        /// <param name="planBeginTime"></param>
        /// <param name="planEndTime"></param>
        /// <param name="skipCount"></param>
        /// <param name="maxResultCount"></param>
        /// <returns></returns>
        Task<List<WorkResultModel>> GetListModelsAsync(Guid? objectInstanceId,
            DateTime? planBeginTime, DateTime? planEndTime,
            int skipCount = 0, int maxResultCount = int.MaxValue);
        /// <summary>
        /// 获取结果模型数量
        /// </summary>
        /// <param name="objectInstanceId"></param>
        /// <param name="planBeginTime"></param>
        /// <param name="planEndTime"></param>
        /// <returns></returns>
        Task<int> GetCountModelsAsync(Guid? objectInstanceId,
            DateTime? planBeginTime, DateTime? planEndTime);

    }
}
