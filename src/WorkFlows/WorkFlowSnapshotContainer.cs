using Volo.Abp.BlobStoring;

namespace Jalrinix.SopWork.WorkFlows
{
    /// <summary>
    /// 快照blob连接
    /// </summary>
    [BlobContainerName("workflow-snapshot")]
    public class WorkFlowSnapshotContainer
    {

    }
}
