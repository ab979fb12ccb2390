/*
 * Records a saved version of a workflow: descriptive fields copied at that point, a version string
 * and the snapshot text. The text is not mapped to a column. WorkFlowSnapshotManager writes it to
 * blob storage and reads it back, keyed by the snapshot Id, so the row and the blob share that Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.SopWork.WorkFlows
{
    public class WorkFlowSnapshot : AuditedEntity<Guid>
    {
        protected WorkFlowSnapshot()
        {
        }

        /// <summary>
        /// Sets only the Id; every other field stays at its default until assigned.
        /// </summary>
        public WorkFlowSnapshot(Guid id) : base(id)
        {
        }

        public WorkFlowSnapshot(
            Guid id,
            Guid? parentId,
            Guid workFlowId,
            string flowName,
            string description,
            Guid? departmentId,
            string departmentName,
            string version,
            string snapshot,
            DateTime createTime,
            string remark) : base(id)
        {
            ParentId = parentId;
            WorkFlowId = workFlowId;
            FlowName = flowName;
            Description = description;
            DepartmentId = departmentId;
            DepartmentName = departmentName;
            Version = version;
            Snapshot = snapshot;
            CreateTime = createTime;
            Remark = remark;
        }

        public virtual Guid? ParentId { get; set; }

        public Guid WorkFlowId { get; set; }

        public virtual string FlowName { get; set; }

        public virtual string Description { get; set; }

        public virtual Guid? DepartmentId { get; set; }

        public virtual string DepartmentName { get; set; }

        [MaxLength(10)]

        public virtual string Version { get; set; }

        /// <summary>
        /// NotMapped keeps the text out of the table, so a snapshot loaded from the repository has
        /// a null Snapshot until the manager fills it.
        /// </summary>
        [NotMapped]
        public virtual string Snapshot { get; set; }

        public virtual DateTime CreateTime { get; set; }
        public virtual string Remark { get; set; }


    }
}
