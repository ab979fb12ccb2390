/*
 * Creates, finds and updates Tag entities through the tag repository, generating ids with the
 * domain service's GuidGenerator.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Data;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Services;
using Volo.Abp.Uow;

namespace Jalrinix.SopWork.Tagging
{
    public class TagManager : DomainService
    {
        private readonly ITagRepository _tagRepository;
        public TagManager(ITagRepository tagRepository)
        {
            _tagRepository = tagRepository;
        }

        /// <summary>
        /// 如果tag不存在，新建一个
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [UnitOfWork]
        public async Task<Tag> CreateIfNotContains(string name)
        {
            // Matches on the exact name, so repeated calls with the same name return the stored
            // tag instead of inserting again. The UnitOfWork attribute runs the lookup and the
            // insert in one unit of work.
            var tag = await _tagRepository.FindAsync(x => x.Name == name);
            if (tag == null)
            {
                tag = new Tag(GuidGenerator.Create(), name);
                tag = await _tagRepository.InsertAsync(tag);
            }

            return tag;
        }

        /// <summary>
        /// Unlike CreateIfNotContains, this inserts without looking for an existing tag of the same
        /// name.
        /// </summary>
        public async Task<Tag> CreateAsync(string name, string description)
        {
            var tag = new Tag(GuidGenerator.Create(), name, description);
            return await _tagRepository.InsertAsync(tag);
        }

        /// <summary>
        /// Throws an EntityNotFoundException if no tag has this id.
        /// </summary>
        public async Task<Tag> UpdateAsync(Guid id, string name, string description, string concurrencyStamp = null)
        {
            var queryable = (await _tagRepository.GetQueryableAsync()).Where(x => x.Id == id);
            var tag = await AsyncExecuter.FirstOrDefaultAsync(queryable);
            if (tag == null)
            {
                throw new EntityNotFoundException(typeof(Tag), id);
            }
            tag.Name = name;
            tag.Description = description;

            // When a stamp is given, it replaces the loaded one, so the update fails with a
            // concurrency error if the row changed since the caller read it. A null stamp skips
            // that check.
            tag.SetConcurrencyStampIfNotNull(concurrencyStamp);

            return await _tagRepository.UpdateAsync(tag);
        }
    }
}
