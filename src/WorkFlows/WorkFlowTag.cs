/*
 * Links a workflow to a tag, with the pair as the composite key.
 */
using System;
using Jalrinix.SopWork.Tagging;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.SopWork.WorkFlows
{
    public class WorkFlowTag : Entity
    {
        protected WorkFlowTag()
        {

        }

        public WorkFlowTag(Guid workFlowId, Guid tagId)
        {
            WorkFlowId = workFlowId;
            TagId = tagId;
        }

        public virtual Guid WorkFlowId { get; set; }

        public virtual Guid TagId { get; set; }

        public virtual Tag Tag { get; set; }


        /// <summary>
        /// The (WorkFlowId, TagId) key allows one link per tag, which WorkFlow.AddTag also checks
        /// before adding.
        /// </summary>
        public override object[] GetKeys()
        {
            return new object[] { WorkFlowId, TagId };
        }

    }
}
