/*
 * Converts between Contact entities and ContactDTO objects and saves contacts through the
 * inherited repository inside a database transaction. Save(ContactDTO) first turns the DTO into an
 * entity with ContactDTOToContact, which reuses the contact found by the DTO's Id or creates a new
 * one. It then saves that entity, commits only on a non-null result, and maps the result back with
 * ContactToContactDTO. A null DTO raises CommonException with PARAMETER_NULL.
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
    public class ContactRepository : Repository<Contact>, IContactRepository
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="contextFactory"></param>
        public ContactRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) :base(context, contextFactory)
        {
        }

        /// <summary>
        /// Save Contact in database
        /// </summary>
        /// <param name="contactDTO"></param>
        /// <returns></returns>
        public async Task<ContactDTO> Save(ContactDTO contactDTO)
        {
            // Rejecting null here means no lookup is made and no transaction is opened for a
            // missing argument.
            if (contactDTO == null)
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }

            // The mapping and its lookup by Id run before the transaction starts; the lookup
            // decides whether an existing contact is updated or a new one is inserted.
            Contact contact = await ContactDTOToContact(contactDTO);

            // The using block disposes the transaction on every exit path, including the rethrows
            // below.
            using (var transaction = await Context.Database.BeginTransactionAsync())
            {
                try
                {
                    // Because contact is a Contact and not a ContactDTO, this resolves to the
                    // entity overload inherited from Repository<Contact>, not to this method.
                    var result = await Save(contact);

                    // A null result counts as a failed save and becomes DB_SAVE_CHANGE, which the
                    // CommonException handler below catches and rolls back.
                    if (result != null)
                    {
                        await transaction.CommitAsync();

                        return await ContactToContactDTO(result);
                    }
                    else
                    {
                        throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                    }


                }
                catch (CommonException ex)
                {
                    // Both handlers roll back before rethrowing, so a failed save leaves nothing
                    // committed from this transaction.
                    await transaction.RollbackAsync();

                    throw ex;
                }
                catch (Exception ex)
                {
                    await transaction.RollbackAsync();

                    throw ex;
                }
            }
        }

        /// <summary>
        /// Convert of ContactDTO To Contact
        /// </summary>
        /// <param name="contactDTO"></param>
        /// <returns></returns>
        public async Task<Contact> ContactDTOToContact(ContactDTO contactDTO)
        {
            if(contactDTO != null)
            {
                // When an existing contact has the DTO's Id, that instance is changed in place;
                // otherwise a new Contact is filled, and the DTO's Id is not copied onto it.
                var contact = await this.GetById(contactDTO.Id);

                if(contact == null)
                {
                    contact = new Contact();
                }

                // Every listed field is overwritten, so a null in the DTO replaces a stored value
                // with null.
                contact.Firstname = contactDTO.Firstname;
                contact.Lastname = contactDTO.Lastname;
                contact.DateOfBirth = contactDTO.DateOfBirth;
                contact.Mail1 = contactDTO.Mail1;
                contact.Mail2 = contactDTO.Mail2;
                contact.Mail3 = contactDTO.Mail3;
                contact.Phone1 = contactDTO.Phone1;
                contact.Phone2 = contactDTO.Phone2;
                contact.Phone3 = contactDTO.Phone3;
                contact.IdContactType = contactDTO.IdContactType;

                return contact;
            }
            else
            {
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            }
        }

        /// <summary>
        /// Copies the Id along with the other fields, so after an insert the returned DTO carries
        /// the Id held by the saved entity.
        /// </summary>
        public async Task<ContactDTO> ContactToContactDTO(Contact contact)
        {
            ContactDTO contactDTO = new ContactDTO()
            {
                Id = contact.Id,
                Firstname = contact.Firstname,
                Lastname = contact.Lastname,
                DateOfBirth = contact.DateOfBirth,
                Mail1 = contact.Mail1,
                Mail2 = contact.Mail2,
                Mail3 = contact.Mail3,
                Phone1 = contact.Phone1,
                Phone2 = contact.Phone2,
                Phone3 = contact.Phone3,
                IdContactType = contact.IdContactType
            };

            return contactDTO;
        }
    }
}
