/*
 * Aggregate root tied to a work flow and optionally to one of its flow points, carrying its
 * WorkItem rows in Items. Status, model, business object and object instance have private setters
 * and are set in groups through chainable Set methods that return the same instance. SetAssetId
 * requires an asset id for ASSETS models and stores it as an extra property rather than a column,
 * so SetModel has to run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Volo.Abp;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities.Auditing;
using Volo.Abp.MultiTenancy;
using Jalrinix.SopWork.PatrolModels;

namespace Jalrinix.SopWork.Works
{
    public class Work : FullAuditedAggregateRoot<Guid>, IMultiTenant
    {
        /// <summary>
        /// All constructors start Items as an empty List, so items can be added before the work is
        /// saved.
        /// </summary>
        protected Work() {
            Items = new List<WorkItem>();
        }

        public Work(Guid id) : base(id)
        {
            this.Items = new List<WorkItem>();
        }

        /// <summary>
        /// unlockType defaults to 0 when omitted, and any int is accepted.
        /// </summary>
        public Work(Guid id
            , Guid? tenantId
            , Guid workFlowId
            , Guid? workFlowPointId
            , string workCode
            , string workName
            , string description
            , int? sortNum
            , string remark
            , int unlockType = 0
            )
            : base(id)
        {
            this.TenantId = tenantId;
            this.WorkFlowId = workFlowId;
            this.WorkFlowPointId = workFlowPointId;
            this.WorkCode = workCode;
            this.WorkName = workName;
            this.Description = description;
            this.SortNum = sortNum;
            this.Remark = remark;
            this.UnlockType = unlockType;

            this.Items = new List<WorkItem>();
        }

        public virtual Guid? TenantId { get; set; }

        public virtual Guid WorkFlowId { get; set; }

        public virtual Guid? WorkFlowPointId { get; set; }



        public virtual string WorkCode { get; set; }

        public virtual string WorkName { get; set; }

        public virtual string Description { get; set; }
        

        /// <summary>
        /// 状态多集合
        /// </summary>
        public virtual Guid? StatusGroupId { get; private set; }

        /// <summary>
        /// 状态
        /// </summary>
        public virtual int? Status { get; private set; }

        /// <summary>
        /// Both values are always replaced together, so passing null for either one clears it.
        /// </summary>
        public virtual Work SetStatus(Guid? statusGroupId, int? status)
        {
            StatusGroupId = statusGroupId;
            Status = status;
            return this;
        }

        /// <summary>
        /// 模型类型
        /// model的类型，即反射类型，拆分到主表便于索引查询
        /// 比如：岗位的类型，每个模型连表查询，为0时则无需关联查询
        /// </summary>
        public virtual PatrolModelType? ModelType { get; private set; }

        /// <summary>
        /// model的id
        /// 比如：岗位的id
        /// </summary>
        public virtual Guid? ModelId { get; private set; }

        /// <summary>
        /// ModelType set here decides whether a later SetAssetId call requires and stores an asset
        /// id.
        /// </summary>
        public virtual Work SetModel(PatrolModelType? modelType, Guid? modelId)
        {
            this.ModelType = modelType;
            this.ModelId = modelId;
            return this;
        }

        /// <summary>
        /// 业务对象Id，则对象id
        /// 比如：去查看Id是巡检还是系统的
        /// </summary>
        public virtual Guid? ObjectId { get; private set; }
        /// <summary>
        /// 业务对象名称
        /// </summary>
        public virtual string ObjectName { get; private set; }

        public virtual Work SetObject(Guid? objectId, string objectName)
        {
            this.ObjectId = objectId;
            this.ObjectName = objectName;
            return this;
        }


        /// <summary>
        /// 与业务对象绑定的实例,比如：区域，每个方法实例，内容无差异
        /// </summary>
        public virtual Guid? ObjectInstanceId { get; private set; }
        public virtual string ObjectInstanceCode { get; private set; }
        public virtual string ObjectInstanceName { get; private set; }

        public virtual Work SetObjectInstance(Guid? objectInstanceId, string objectInstanceCode, string objectInstanceName)
        {
            this.ObjectInstanceId = objectInstanceId;
            this.ObjectInstanceCode = objectInstanceCode;
            this.ObjectInstanceName = objectInstanceName;
            return this;
        }

        /// <summary>
        /// Only for PatrolModelType.ASSETS is the id required, and it is stored as the Guid's
        /// string under the extra-property key "assetId". For any other ModelType, including null,
        /// the call changes nothing and ignores assetId.
        /// </summary>
        public virtual Work SetAssetId(Guid? assetId=null)
        {
            if(ModelType == PatrolModelType.ASSETS)
            {
                if (assetId == null)
                {
                    throw new UserFriendlyException("资产Id不能为空！");
                }
                this.SetProperty("assetId", assetId.Value.ToString());
            }
            return this;
        }


        /// <summary>
        /// 解锁模式：0.之前任务完成时 1.协同单位执行完成时
        /// </summary>
        public virtual int UnlockType { get; set; }


        public virtual int? SortNum { get; set; }
        
        public virtual string Remark { get; set; }


        /// <summary>
        /// 巡检方法明细
        /// </summary>
        [ForeignKey(nameof(WorkItem.WorkId))]
        public virtual ICollection<WorkItem> Items { get; set; }
    }
}
