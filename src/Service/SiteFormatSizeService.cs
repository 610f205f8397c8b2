/*
 * Handles administrator CRUD for the links between site formats and sizes. Every write also
 * re-saves the owning site format, which the inline comments tie to regenerating its tag. Create
 * and Update each check whether the link's id exists, then share one private Save. That Save maps
 * the request to a new entity, persists it and then touches the parent site format. Delete follows
 * the same parent re-save after removing the row. GetModelError collects form errors, including a
 * duplicate check of the size within the same site format. It throws only when a matching link
 * points to a size that cannot be loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Biding.Database.ApplicationException;
using static Biding.Database.DTO.SiteFormatSizeDTO.Result;
using Biding.Database.Models;
using Biding.Database.Repository;
using Microsoft.AspNetCore.Http;

namespace Biding.Database.Service
{
    public class SiteFormatSizeService : ISiteFormatSizeService
    {
        private readonly ISiteFormatSizeRepository SiteFormatSizeRepository;
        private readonly ISizeRepository SizeRepository;
        private readonly ISiteFormatRepository SiteFormatRepository;

        private readonly IMapper Mapper;

        public SiteFormatSizeService(ISiteFormatSizeRepository siteFormatSizeRepository, ISiteFormatRepository siteFormatRepository, ISizeRepository sizeRepository, IMapper mapper)
        {
            SiteFormatSizeRepository = siteFormatSizeRepository;
            SizeRepository = sizeRepository;
            SiteFormatRepository = siteFormatRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Maps the whole request into a fresh entity rather than onto a stored one, so an update
        /// replaces every mapped field. A null result from the repository gives 500 SAVE_FAILED.
        /// The result DTO is built before the parent site format is re-saved.
        /// </summary>
        private async Task<DTO.SiteFormatSizeDTO.Result.Administrator> Save(DTO.SiteFormatSizeDTO.Request.Administrator siteFormatSizeDTO)
        {
            if (siteFormatSizeDTO != null)
            {
                SiteFormatSize siteFormatSize = Mapper.Map<SiteFormatSize>(siteFormatSizeDTO);
                siteFormatSize = await SiteFormatSizeRepository.Save(siteFormatSize);
                if(siteFormatSize != null)
                {
                    DTO.SiteFormatSizeDTO.Result.Administrator siteFormatSizeDTOResult = Mapper.Map<DTO.SiteFormatSizeDTO.Result.Administrator>(siteFormatSize);
                    
                    //forcer modificationDateTag du siteFormat qui doit passer le tag en GenerationNeeded.
                    SiteFormat siteFormat = await SiteFormatRepository.GetById(siteFormatSize.IdSiteFormat);
                    // The cast makes the call resolve to the generic IRepository<SiteFormat>.Save,
                    // which takes only the entity. The parent is loaded by the link's IdSiteFormat
                    // as returned from the save.
                    await ((IRepository<SiteFormat>)SiteFormatRepository).Save(siteFormat);

                    return siteFormatSizeDTOResult;
                }
                else
                {
                    throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// An Id that already exists gives 400 ALREADY_EXIST.
        /// </summary>
        public async Task<DTO.SiteFormatSizeDTO.Result.Administrator> Create(DTO.SiteFormatSizeDTO.Request.Administrator siteFormatSizeDTO)
        {
            if(siteFormatSizeDTO != null)
            {
                if (SiteFormatSizeRepository.Exist(siteFormatSizeDTO.Id))
                {
                    throw new ServiceException(ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                DTO.SiteFormatSizeDTO.Result.Administrator siteFormatSizeDTOResult = await Save(siteFormatSizeDTO);
                // Save already throws when the repository returns null, so this branch is reached
                // only when mapping produces null.
                if(siteFormatSizeDTOResult != null)
                {
                    return siteFormatSizeDTOResult;
                }
                else
                {
                    throw new ServiceException(ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }
            throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
        }

        public async Task<DTO.SiteFormatSizeDTO.Result.Administrator> Update(DTO.SiteFormatSizeDTO.Request.Administrator siteFormatSizeDTO)
        {
            if (siteFormatSizeDTO == null)
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            // Update requires the Id to exist already. Create requires the opposite, so the two
            // methods divide requests by whether the Id is stored.
            if (SiteFormatSizeRepository.Exist(siteFormatSizeDTO.Id) == false)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            return await Save(siteFormatSizeDTO);
        }

        public async Task Delete(string id)
        {
            if(string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (SiteFormatSizeRepository.Exist(id) == false)
            {
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            // The link is loaded before deletion so that its IdSiteFormat is still known for
            // re-saving the parent after the row is gone.
            var siteFormatSize = await SiteFormatSizeRepository.GetById(id);
            if(siteFormatSize != null)
            {
                await SiteFormatSizeRepository.Delete(id);
                //forcer modificationDateTag du siteFormat qui doit passer le tag en GenerationNeeded.
                SiteFormat siteFormat = await SiteFormatRepository.GetById(siteFormatSize.IdSiteFormat);
                await ((IRepository<SiteFormat>)SiteFormatRepository).Save(siteFormat);
            }
            else
            {
                // Covers a row that passed Exist but could not be loaded by GetById.
                throw new ServiceException(ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
        }

        public async Task<DTO.SiteFormatSizeDTO.Result.Administrator> Get(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            SiteFormatSize siteFormatSize = await SiteFormatSizeRepository.GetById(id);
            if (siteFormatSize != null)
            {
                return Mapper.Map<DTO.SiteFormatSizeDTO.Result.Administrator>(siteFormatSize);
            }
            else
            {
                // A missing link yields null rather than an error, so callers must check the
                // result.
                return null;
            }
        }

        public async Task<List<DTO.SiteFormatSizeDTO.Result.Administrator>> GetAll()
        {
            List<SiteFormatSize> siteFormatSiteFormatSizees = await SiteFormatSizeRepository.GetAll();
            if(siteFormatSiteFormatSizees != null)
            {
                return Mapper.Map<List<DTO.SiteFormatSizeDTO.Result.Administrator>>(siteFormatSiteFormatSizees);
            }
            else
            {
                // A null list from the repository is passed on as null, not turned into an empty
                // list.
                return null;
            }
        }

        public async Task<List<DTO.SiteFormatSizeDTO.Result.Administrator>> GetBySiteFormatId(string idSiteFormat)
        {
            // An empty site format id gives 400 PARAMETER_NULL, not ID_IS_EMPTY as in Get and
            // Delete.
            if (string.IsNullOrEmpty(idSiteFormat))
            {
                throw new ServiceException(ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            List<SiteFormatSize> siteFormatSizes = await SiteFormatSizeRepository.GetBySiteFormatId(idSiteFormat);
            return Mapper.Map<List<DTO.SiteFormatSizeDTO.Result.Administrator>>(siteFormatSizes);
        }

        public async Task<List<EvlaVoModelError>> GetModelError(DTO.SiteFormatSizeDTO.Request.Administrator siteFormatSizeDTO)
        {
            // Returns a list of field errors instead of throwing, so the caller decides how to
            // report them. An empty list means the request passed. The DTO itself is not
            // null-checked.
            List<EvlaVoModelError> errors = new List<EvlaVoModelError>();
            if(string.IsNullOrEmpty(siteFormatSizeDTO.IdSiteFormat))
            {
                errors.Add(new EvlaVoModelError()
                {
                    Key = "IdSize",
                    Message = "Veuillez sélectionner un tag"
                });
            }
            if (string.IsNullOrEmpty(siteFormatSizeDTO.IdSize))
            {
                errors.Add(new EvlaVoModelError()
                {
                    Key = "IdSize",
                    Message = "Veuillez sélectionner une dimension"
                });
            }

            //check si la taille est unique sur ce format
            List<SiteFormatSize> siteFormatSizes = await SiteFormatSizeRepository.GetBySiteFormatIdAndSizeId(siteFormatSizeDTO.IdSiteFormat, siteFormatSizeDTO.IdSize);
            if(siteFormatSizes != null && siteFormatSizes.Any())
            {
                //s'il y a déjà un existant pour cette taille puis que l'idsiteformatsize envoyé n'est pas le même,
                //c'est que c'est un doublon => erreur
                foreach(var siteFormatSize in siteFormatSizes)
                {
                    // Skipping the row whose Id equals the request Id lets an update keep its own
                    // size. Example: stored link "s1" has this format and size. An update sending
                    // Id "s1" passes, while a create sending any other or empty Id gets one error
                    // per matching row. Each error names the size as Width x Height.
                    if (siteFormatSizeDTO.Id != siteFormatSize.Id)
                    {
                        Size size = await SizeRepository.GetById(siteFormatSize.IdSize);
                        if(size != null)
                        {
                            errors.Add(new EvlaVoModelError()
                            {
                                Key = "siteFormatSizeDTO",
                                Message = "La taille " + size.Width + "x" + size.Height + " existe déjà pour ce tag"
                            });
                        }
                        else
                        {
                            // A matching link whose size cannot be loaded aborts the whole check
                            // with a plain Exception rather than adding a model error.
                            throw new Exception("Erreur d'intégrité entre SiteFormatSize et Size, id=" + siteFormatSize.Id);
                        }
                    }
                }
            }
            return errors;
        }
    }
}
