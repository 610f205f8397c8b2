/*
 * Converts between ContactType entities and ContactTypeDTO objects and saves contact types inside
 * a database transaction. Save(ContactTypeDTO) maps the DTO with ContactTypeDTOToContactType,
 * which reuses the record found by Id or creates a new one and copies only Name. It saves the
 * entity through the inherited repository, commits on a non-null result and returns it mapped back
 * with ContactTypeToContactTypeDTO. Null DTOs and null save results end in CommonException.
 */
using System;
using Microsoft.EntityFrameworkCore;

using Biding.Database.Models;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;

using System.Threading.Tasks;

using Microsoft.Extensions.DependencyInjection;

using AutoMapper;

namespace Biding.Database.Repository
{
    public class ContactTypeRepository : Repository<ContactType>, IContactTypeRepository
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="contextFactory"></param>
        public ContactTypeRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }
        /// <summary>
        /// Save ContactType in database
        /// </summary>
        /// <param name="contactTypeDTO"></param>
        /// <returns></returns>
        public async Task<ContactTypeDTO> Save(ContactTypeDTO contactTypeDTO)
        {
            if (contactTypeDTO == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            // The lookup by Id inside this conversion happens before the transaction opens.
            ContactType contactType = await ContactTypeDTOToContactType(contactTypeDTO);

            using (var transaction = await Context.Database.BeginTransactionAsync())
            {
                try
                {
                    // Resolves to the inherited entity overload, because contactType is a
                    // ContactType and not a ContactTypeDTO.
                    var result = await Save(contactType);

                    if (result != null)
                    {
                        await transaction.CommitAsync();

                        return await ContactTypeToContactTypeDTO(result);
                    }
                    else
                    {
                        // Thrown inside the try, so the CommonException handler rolls the
                        // transaction back before rethrowing it.
                        throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                    }


                }
                catch (CommonException ex)
                {
                    await transaction.RollbackAsync();

                    throw ex;
                }
                catch (Exception ex)
                {
                    // Any other failure from the save is also rolled back and then rethrown to the
                    // caller.
                    await transaction.RollbackAsync();

                    throw ex;
                }
            }
        }

        /// <summary>
        /// Convert of ContactTypeDTO To ContactType
        /// </summary>
        /// <param name="contactTypeDTO"></param>
        /// <returns></returns>
        public async Task<ContactType> ContactTypeDTOToContactType(ContactTypeDTO contactTypeDTO)
        {
            if (contactTypeDTO != null)
            {
                // Finding a record with the DTO's Id makes this an update; otherwise a fresh
                // ContactType is created and the DTO's Id is not copied to it.
                var contactType = await this.GetById(contactTypeDTO.Id);

                if (contactType == null)
                {
                    contactType = new ContactType();
                }

                // Name is the only field copied, so a null Name in the DTO replaces the stored
                // name with null.
                contactType.Name = contactTypeDTO.Name;
                
                return contactType;
            }
            else
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
        }

        /// <summary>
        /// Returns the entity's Id as well, so callers learn the Id of a newly inserted type.
        /// </summary>
        public async Task<ContactTypeDTO> ContactTypeToContactTypeDTO(ContactType contactType)
        {
            ContactTypeDTO contactTypeDTO = new ContactTypeDTO()
            {
                Id = contactType.Id,
                Name = contactType.Name
            };

            return contactTypeDTO;
        }
    }
}
