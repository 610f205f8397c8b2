/*
 * Validates contact requests and passes storage and entity-to-DTO conversion to the injected
 * IContactRepository. Create and Update both end in the private Save and differ only in the
 * existence check run first: Create refuses an Id the repository already knows, and Update refuses
 * one it does not. Bad input and unknown Ids for Create, Update and Delete raise ServiceException
 * with status 400. Get returns null for an unknown Id, and GetAll hands a null repository list
 * back as null.
 */
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class ContactService : IContactService
    {
        private IContactRepository ContactRepository { get; set; }

        public ContactService(IContactRepository contactRepository)
        {
            ContactRepository = contactRepository;
        }

        /// <summary>
        /// Shared end point of Create and Update. It repeats the null check, so a null DTO gives
        /// PARAMETER_NULL on any path into the repository, and it returns the DTO that the
        /// repository's Save gives back.
        /// </summary>
        private async Task<ContactDTO> Save(ContactDTO contactDTO)
        {
            if (contactDTO != null)
            {
                return await ContactRepository.Save(contactDTO);
            }
            else
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }


        public async Task<ContactDTO> Create(ContactDTO contactDTO)
        {
            if (contactDTO != null)
            {
                // The Id check runs before Save because this Save does not tell an insert from an
                // update, so this test is the only thing keeping Create from touching an existing
                // contact.
                if (ContactRepository.Exist(contactDTO.Id))
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                else
                {
                    return await Save(contactDTO);

                }
            }
            else
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }



        /// <summary>
        /// Mirror of Create: the Id must already be stored, otherwise NOT_FOUND is raised with
        /// status 400, the same status used for bad input.
        /// </summary>
        public async Task<ContactDTO> Update(ContactDTO contactDTO)
        {
            if (contactDTO == null)
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            else if (!ContactRepository.Exist(contactDTO.Id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            else
            {
                return await Save(contactDTO);
            }
        }

        /// <summary>
        /// The order sets the error code. A null or empty id gives ID_IS_EMPTY before any
        /// repository call, an unknown id gives NOT_FOUND, and only then is the delete awaited.
        /// </summary>
        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (!ContactRepository.Exist(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await ContactRepository.Delete(id);
        }

        public async Task<ContactDTO> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            Contact contact = await ContactRepository.GetById(id);
            // A missing contact yields null rather than an exception, unlike Update and Delete.
            // The repository, not this service, turns the entity into a DTO.
            return contact == null ? null : await ContactRepository.ContactToContactDTO(contact);
        }

        public async Task<List<ContactDTO>> GetAll()
        {
            List<Contact> contactList = await ContactRepository.GetAll();
            // Null from the repository stays null, while an empty list becomes an empty DTO list.
            return contactList == null ? null : await contactListToContactDTOList(contactList);
        }

        private async Task<List<ContactDTO>> contactListToContactDTOList(List<Contact> contactList)
        {
            if (contactList != null)
            {
                List<ContactDTO> contactDTOList = new List<ContactDTO>();
                // Each contact is converted and awaited before the next one starts, so the DTO
                // list keeps the repository's order. For three contacts this makes three
                // ContactToContactDTO calls, one after another.
                foreach (Contact contact in contactList)
                {
                    ContactDTO contactDTO = await ContactRepository.ContactToContactDTO(contact);
                    contactDTOList.Add(contactDTO);
                }
                return contactDTOList;
            }
            else
            {
                return null;
            }
        }
    }
}
