/*
 * Maps alert DTOs to stored alerts and back, guarding each repository call with argument and
 * existence checks. Create and Update both go through the private Save and differ only in whether
 * the id must be absent or present beforehand. Bad input is reported as a ServiceException
 * carrying an error code and HTTP 400. Reads map what the repository returns and pass null
 * through.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using AutoMapper;
using System.Collections.Generic;
using System.Threading.Tasks;
using Biding.Database.ApplicationException;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class AlertService : IAlertService
    {

        private IMapper Mapper;
        private IAlertRepository AlertRepository;

        public AlertService(IAlertRepository alertRepository, IMapper mapper)
        {
            AlertRepository = alertRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Maps the DTO to the model, lets the repository store it, and maps the stored result back
        /// so the caller sees values the repository set. It makes no existence check of its own;
        /// its callers decide whether this is an insert or an update.
        /// </summary>
        private async Task<AlertDTO> Save(AlertDTO alertDTO) {
            if (alertDTO != null)
            {
                var alert = Mapper.Map<Alert>(alertDTO);
                var alertSaved = await AlertRepository.Save(alert);
                return Mapper.Map<AlertDTO>(alertSaved);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<AlertDTO> Create(AlertDTO alertDTO)
        {
            if (alertDTO != null)
            {
                // An alert whose id is already stored is rejected with ALREADY_EXIST rather than
                // overwritten.
                if (AlertRepository.Exist(alertDTO.Id))
                {
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                else
                {
                    return await Save(alertDTO);
                }
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<AlertDTO> Update(AlertDTO alertDTO)
        {
            if (alertDTO != null)
            {
                // Only an existing alert may be updated; an unknown id gives NOT_FOUND, still with
                // status 400.
                if (AlertRepository.Exist(alertDTO.Id))
                {
                    return await Save(alertDTO);
                }
                else
                {
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
                }
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task Delete(string id)
        {
            // Null and empty ids are both rejected with ID_IS_EMPTY before the repository is
            // asked.
            if (!string.IsNullOrEmpty(id))
            {
                if (AlertRepository.Exist(id))
                {
                    await AlertRepository.Delete(id);
                }
                else
                {
                    throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
                }
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        public async Task DeleteByCode(string code)
        {
            // Unlike Delete, no existence check is made, so a code with no matching alerts reaches
            // the repository as is.
            if (!string.IsNullOrEmpty(code))
            {
                await AlertRepository.DeleteByCode(code);
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        public async Task<AlertDTO> Get(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var alert = await AlertRepository.GetById(id);
                // An unknown id yields null rather than an error.
                return alert != null ? Mapper.Map<AlertDTO>(alert) : null;
            }
            else
                throw new ApplicationException.ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
        }

        public async Task<List<AlertDTO>> GetAll()
        {
            var alerts = await AlertRepository.GetAll();
            // GetAll, GetByEntityIds and GetByCodes share this shape: a null list from the
            // repository stays null instead of becoming an empty list.
            return alerts != null ? Mapper.Map<List<AlertDTO>>(alerts) : null;
        }

        public async Task<List<AlertDTO>> GetByEntityIds(List<string> entityIds)
        {
            // The id list is passed on unchecked, so the repository decides what a null or empty
            // list means.
            var alerts = await AlertRepository.GetByEntityIds(entityIds);
            return alerts != null ? Mapper.Map<List<AlertDTO>>(alerts) : null;
        }

        public async Task<List<AlertDTO>> GetByCodes(List<string> codes)
        {
            var alerts = await AlertRepository.GetByCodes(codes);
            return alerts != null ? Mapper.Map<List<AlertDTO>>(alerts) : null;
        }
    }
}
