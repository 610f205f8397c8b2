/*
 * Validates contact-type requests and relies on IContactTypeRepository both for storage and for
 * turning ContactType entities into DTOs. Create and Update share the private Save: Create first
 * rejects an Id the repository already has, and Update rejects an Id it lacks. Failures in these
 * paths are ServiceException with status 400, including a missing record. Get answers an unknown
 * id with null instead of an error, and GetAll keeps a null repository result as null.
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
    public class ContactTypeService : IContactTypeService
    {
        private IContactTypeRepository ContactTypeRepository { get; set; }


        public ContactTypeService(IContactTypeRepository contactTypeRepository)
        {
            ContactTypeRepository = contactTypeRepository;
        }

        /// <summary>
        /// Both Create and Update arrive here after their own checks. The repeated null test means
        /// a null DTO still gives PARAMETER_NULL, and the result is whatever the repository's Save
        /// returns.
        /// </summary>
        private async Task<ContactTypeDTO> Save(ContactTypeDTO contactTypeDTO)
        {
            if (contactTypeDTO != null)
            {
                return await ContactTypeRepository.Save(contactTypeDTO);
            }
            else
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<ContactTypeDTO> Create(ContactTypeDTO contactTypeDTO)
        {
            if (contactTypeDTO != null)
            {
                // An Id the repository already reports as existing is refused with ALREADY_EXIST,
                // because Save alone would write it without telling insert from update.
                if (ContactTypeRepository.Exist(contactTypeDTO.Id))
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                else
                {
                    return await Save(contactTypeDTO);

                }
            }
            else
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        /// <summary>
        /// Inverse of Create: an unknown Id gives NOT_FOUND with status 400, and only a known Id
        /// reaches Save.
        /// </summary>
        public async Task<ContactTypeDTO> Update(ContactTypeDTO contactTypeDTO)
        {
            if (contactTypeDTO == null)
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            else if (!ContactTypeRepository.Exist(contactTypeDTO.Id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            else
            {
                return await Save(contactTypeDTO);
            }
        }

        /// <summary>
        /// A null or empty id fails with ID_IS_EMPTY before the repository is asked anything. An
        /// unknown id fails with NOT_FOUND, so the repository's Delete is called only for an id it
        /// reports as existing.
        /// </summary>
        public async Task Delete(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (!ContactTypeRepository.Exist(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await ContactTypeRepository.Delete(id);
        }

        public async Task<ContactTypeDTO> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }

            // A null entity short-circuits to a null result, so callers must test for null rather
            // than catch a NOT_FOUND error here.
            ContactType contactType = await ContactTypeRepository.GetById(id);
            return contactType == null ? null : await ContactTypeRepository.ContactTypeToContactTypeDTO(contactType);
        }

        public async Task<List<ContactTypeDTO>> GetAll()
        {
            List<ContactType> contactTypeList = await ContactTypeRepository.GetAll();
            // Null passes through unchanged, and an empty list maps to an empty list.
            return contactTypeList == null ? null : await contactTypeListToContactTypeDTOList(contactTypeList);
        }

        private async Task<List<ContactTypeDTO>> contactTypeListToContactTypeDTOList(List<ContactType> contactTypeList)
        {
            if (contactTypeList != null)
            {
                List<ContactTypeDTO> contactTypeDTOList = new List<ContactTypeDTO>();
                // The conversions are awaited one by one in list order. For two contact types, the
                // second conversion starts only after the first has finished, and the results keep
                // that order.
                foreach (ContactType contactType in contactTypeList)
                {
                    ContactTypeDTO contactTypeDTO = await ContactTypeRepository.ContactTypeToContactTypeDTO(contactType);
                    contactTypeDTOList.Add(contactTypeDTO);
                }
                return contactTypeDTOList;
            }
            else
            {
                return null;
            }
        }
    }
}
