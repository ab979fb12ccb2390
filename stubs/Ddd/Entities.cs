// Stand-in for Volo.Abp.Ddd.Domain (entities and aggregate roots), which no registry here serves.
using System;
using System.Collections.Generic;
using Volo.Abp.Data;

namespace Volo.Abp.Domain.Entities
{
    public abstract class Entity
    {
        public abstract object[] GetKeys();
    }

    public abstract class Entity<TKey> : Entity
    {
        public virtual TKey Id { get; protected set; }

        protected Entity() { }

        protected Entity(TKey id)
        {
            Id = id;
        }

        public override object[] GetKeys()
        {
            return new object[] { Id };
        }
    }

    public interface IHasConcurrencyStamp
    {
        string ConcurrencyStamp { get; set; }
    }

    public abstract class BasicAggregateRoot<TKey> : Entity<TKey>
    {
        /// <summary>
        /// Both lists only grow here, while ABP also offers methods to clear them once they have
        /// been published.
        /// </summary>
        private readonly List<object> _localEvents = new List<object>();
        private readonly List<object> _distributedEvents = new List<object>();

        protected BasicAggregateRoot() { }

        protected BasicAggregateRoot(TKey id) : base(id) { }

        protected virtual void AddLocalEvent(object eventData)
        {
            _localEvents.Add(eventData);
        }

        protected virtual void AddDistributedEvent(object eventData)
        {
            _distributedEvents.Add(eventData);
        }

        public virtual IReadOnlyList<object> GetLocalEvents() => _localEvents;

        public virtual IReadOnlyList<object> GetDistributedEvents() => _distributedEvents;
    }

    public abstract class AggregateRoot<TKey> : BasicAggregateRoot<TKey>, IHasExtraProperties, IHasConcurrencyStamp
    {
        public virtual ExtraPropertyDictionary ExtraProperties { get; protected set; } = new ExtraPropertyDictionary();

        public virtual string ConcurrencyStamp { get; set; } = Guid.NewGuid().ToString("N");

        protected AggregateRoot() { }

        protected AggregateRoot(TKey id) : base(id) { }
    }
}

namespace Volo.Abp.Domain.Entities.Auditing
{
    /// <summary>
    /// Creation audit fields; the data layer fills CreationTime when the entity is first saved.
    /// </summary>
    public interface IHasCreationTime
    {
        DateTime CreationTime { get; set; }
    }

    public abstract class AuditedEntity<TKey> : Entity<TKey>, IHasCreationTime
    {
        public virtual DateTime CreationTime { get; set; }

        public virtual Guid? CreatorId { get; set; }

        protected AuditedEntity() { }

        protected AuditedEntity(TKey id) : base(id) { }
    }

    /// <summary>
    /// Neither this class nor FullAuditedAggregateRoot has the soft-delete flag, deleter,
    /// deletion-time or last-modification fields that ABP's full-audited types add.
    /// </summary>
    public abstract class FullAuditedEntity<TKey> : AuditedEntity<TKey>
    {
        protected FullAuditedEntity() { }

        protected FullAuditedEntity(TKey id) : base(id) { }
    }

    public abstract class FullAuditedAggregateRoot<TKey> : AggregateRoot<TKey>, IHasCreationTime
    {
        public virtual DateTime CreationTime { get; set; }

        public virtual Guid? CreatorId { get; set; }

        protected FullAuditedAggregateRoot() { }

        protected FullAuditedAggregateRoot(TKey id) : base(id) { }
    }
}

namespace Volo.Abp.Domain.Entities.Events.Distributed
{
    /// <summary>
    /// Empty in this stub, whereas ABP's EntityEto carries the entity type and its keys as text.
    /// </summary>
    public class EntityEto
    {
    }

    /// <summary>
    /// Which entities raise distributed entity events, and the event type each is published as.
    /// </summary>
    public class AbpDistributedEntityEventOptions
    {
        public EntitySelectorList AutoEventSelectors { get; } = new EntitySelectorList();

        public EtoMappingList EtoMappings { get; } = new EtoMappingList();
    }

    public class EntitySelectorList : List<Type>
    {
        public void Add<TEntity>() => Add(typeof(TEntity));
    }

    public class EtoMappingList : Dictionary<Type, Type>
    {
        public void Add<TEntity, TEntityEto>() => this[typeof(TEntity)] = typeof(TEntityEto);
    }
}
