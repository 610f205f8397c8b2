/*
 * Manages the links between formats and bidder params, using AutoMapper for DTO conversion and
 * three repositories: one for the link rows, one for formats and one for bidder params. The plain
 * CRUD methods repeat the checks of the other services and add one rule in Save: a given format
 * and bidder-param pair may be stored only once. CreateByBidderParam and UpdateByBidderParam take
 * a bidder-param request for a site and load all of that site's formats. For each format they save
 * a separate BidderParam copy and a link row pointing to that copy. GetModelError offers the pair
 * check as a list of validation errors instead of an exception.
 */
using AutoMapper;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;
using Biding.Database.Models;
using Biding.Database.Repository;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using static Biding.Database.DTO.FormatBidderParamDTO;

namespace Biding.Database.Service
{
    public class FormatBidderParamService : IFormatBidderParamService
    {
        #region Properties

        private readonly IFormatBidderParamRepository FormatBidderParamRepository;
        /// <summary>
        /// These two repositories are used only by CreateByBidderParam and UpdateByBidderParam, to
        /// read a site's formats and to write the per-format bidder params.
        /// </summary>
        private readonly IFormatRepository FormatRepository;
        private readonly IBidderParamRepository BidderParamRepository;
        private readonly IMapper Mapper;


        #endregion Properties

        public FormatBidderParamService(IFormatBidderParamRepository formatBidderParamRepository, IFormatRepository formatRepository, IBidderParamRepository bidderParamRepository, IMapper mapper)
        {
            FormatBidderParamRepository = formatBidderParamRepository;
            BidderParamRepository = bidderParamRepository;
            FormatRepository = formatRepository;
            Mapper = mapper;
        }

        /// <summary>
        /// Enregistrement
        /// </summary>
        /// <param name="formatBidderParamDTO"></param>
        /// <returns></returns>
        private async Task<Result.Administrator> Save(Request.Administrator formatBidderParamDTO)
        {
            // Create and Update both reach the repository through here, so both are subject to the
            // pair check below. A null request gives PARAMETER_NULL with status 400, and a null
            // save result gives SAVE_FAILED with status 500.
            if (formatBidderParamDTO != null)
            {
                var formatBidderParam = Mapper.Map<FormatBidderParam>(formatBidderParamDTO);

                // The pair is read from the mapped entity, so it relies on the AutoMapper profile
                // filling IdFormat and IdBidderParam. Any stored link with the same pair stops the
                // save with ALREADY_EXIST before anything is written.
                var alreadyExist = await FormatBidderParamRepository.GetByFormatIdAndBidderParamId(formatBidderParam.IdFormat, formatBidderParam.IdBidderParam);
                if (alreadyExist != null)
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }

                formatBidderParam = await FormatBidderParamRepository.Save(formatBidderParam);
                if (formatBidderParam != null)
                {
                    // The result is mapped from the entity the repository returned, not from the
                    // request.
                    return Mapper.Map<Result.Administrator>(formatBidderParam);
                }
                else
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                }
            }
            else
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        /// <summary>
        /// Methode permettant de créer un FormatBidderParam en DataBase
        /// </summary>
        /// <param name="formatBidderParamDTO"></param>
        /// <returns></returns>
        public async Task<Result.Administrator> Create(Request.Administrator formatBidderParamDTO)
        {
            // Two uniqueness rules apply one after the other. Here the Id must be new, and Save
            // then rejects an existing format and bidder-param pair. Either failure yields
            // ALREADY_EXIST with status 400.
            if (formatBidderParamDTO != null)
            {
                // Retourne une erreur si l'ID est déjà utilisé
                if (FormatBidderParamRepository.Exist(formatBidderParamDTO.Id))
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.ALREADY_EXIST, StatusCodes.Status400BadRequest);
                }
                else
                {
                    Result.Administrator savedBidderParam = await Save(formatBidderParamDTO);
                    if (savedBidderParam != null)
                    {
                        return savedBidderParam;
                    }
                    else
                    {
                        throw new ServiceException(ApplicationException.ErrorCodes.SAVE_FAILED, StatusCodes.Status500InternalServerError);
                    }
                }
            }
            else
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        /// <summary>
        /// Methode permettant de créer un FormatBidderParam en DataBase
        /// </summary>
        /// <param name="bidderParamDTO"></param>
        /// <returns></returns>
        public async Task CreateByBidderParam(BidderParamDTO.Request.Administrator bidderParamDTO)
        {
            // An empty IdSite is rejected with the same PARAMETER_NULL as a null request, because
            // the site is what selects the formats to link.
            if (bidderParamDTO != null && !string.IsNullOrEmpty(bidderParamDTO.IdSite))
            {
                // The mapped bidderParam serves only as a template and is never saved itself. If
                // the site has no formats, the method returns without writing anything.
                var bidderParam = Mapper.Map<BidderParam>(bidderParamDTO);

                // On récupère tout les formats du site
                var formatList = await FormatRepository.GetByIdSite(bidderParam.IdSite);

                // Si le formatList contient des valeurs
                if (formatList != null && formatList.Any())
                {
                    // On boucle dessus
                    foreach (var format in formatList)
                    {
                        // On crée un bidder param pour l'inserer ensuite
                        var bidderParamToInsert = new BidderParam
                        {
                            IdAdvertiser = bidderParam.IdAdvertiser,
                            IdSite = bidderParam.IdSite,
                            Active = true,
                            IdBidder = bidderParam.IdBidder,
                            IdFormatDiffusion = bidderParam.IdFormatDiffusion,
                            IdGarraVoFormatName = bidderParam.IdGarraVoFormatName,
                            IdGarraVoSite = bidderParam.IdGarraVoSite,
                            Param = bidderParam.Param
                        };
                        // Each copy is saved with Active set to true whatever the request said,
                        // and with no Id set; the Id is read back from the saved object. For a
                        // site with three formats, this loop saves three BidderParam rows and
                        // three link rows, one pair per format.
                        bidderParamToInsert = await BidderParamRepository.Save(bidderParamToInsert);
                        
                        // Si on récupère un id a l'insertion de l'objet
                        if(bidderParamToInsert != null && !string.IsNullOrEmpty(bidderParamToInsert.Id))
                        {
                            // On crée le formatbidderparam pour l'inserer ensuite
                            var formatBidderparam = new FormatBidderParam
                            {
                                IdBidderParam = bidderParamToInsert.Id,
                                IdFormat = format.Id
                            };
                            // The link's save result is not inspected. Only a null or Id-less
                            // bidder param from the repository stops the loop.
                            await FormatBidderParamRepository.Save(formatBidderparam);
                        }
                        else
                        {
                            // Throwing here ends the loop, but this method does not remove the
                            // bidder params and links already saved for earlier formats.
                            throw new ServiceException(ApplicationException.ErrorCodes.CREATE_FAILED, StatusCodes.Status500InternalServerError);
                        }
                    }
                }
            }
            else
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }

        /// <summary>
        /// Methode permettant de modifier un BidderParam et de créer les FormatBidderParam manquants en DataBase
        /// </summary>
        /// <param name="bidderParamDTO"></param>
        /// <returns></returns>
        public async Task UpdateByBidderParam(BidderParamDTO.Request.Administrator bidderParamDTO)
        {
            // Same input rule as CreateByBidderParam: a null request or an empty IdSite gives
            // PARAMETER_NULL with status 400.
            if (bidderParamDTO != null && !string.IsNullOrEmpty(bidderParamDTO.IdSite))
            {
                // The request's bidder param is saved first and its save result is ignored. The
                // per-format copies made below take their field values from this same request.
                var bidderParam = Mapper.Map<BidderParam>(bidderParamDTO);

                // On remplace le bidderparam par celui envoyé
                await BidderParamRepository.Save(bidderParam);

                // On récupère tout les formats du site
                var formatList = await FormatRepository.GetByIdSite(bidderParam.IdSite);

                // Si le formatList contient des valeurs
                if (formatList != null && formatList.Any())
                {
                    // On boucle dessus
                    foreach (var format in formatList)
                    {
                        // On vérifie que l'on a pas de correspondance pour éviter d'avoir
                        // un empty entry sur format bidder param
                        var resultByBidderIdAndSiteIdAndFormatId = await FormatBidderParamRepository.GetByIdBidderAndIdSiteAndIdFormat(bidderParam.IdBidder, bidderParam.IdSite, format.Id);
                        // Only formats with no link for this bidder, site and format get a new
                        // BidderParam copy and link. Example: for a site with formats A, B and C,
                        // where A is already linked for the bidder, new rows are written for B and
                        // C only.
                        if (resultByBidderIdAndSiteIdAndFormatId == null)
                        {
                            // On crée un bidder param pour l'inserer ensuite
                            var bidderParamToInsert = new BidderParam
                            {
                                IdAdvertiser = bidderParam.IdAdvertiser,
                                IdSite = bidderParam.IdSite,
                                Active = true,
                                IdBidder = bidderParam.IdBidder,
                                IdFormatDiffusion = bidderParam.IdFormatDiffusion,
                                IdGarraVoFormatName = bidderParam.IdGarraVoFormatName,
                                IdGarraVoSite = bidderParam.IdGarraVoSite,
                                Param = bidderParam.Param
                            };
                            // The copy is built exactly as in CreateByBidderParam: Active is
                            // forced to true, and the Id is left unset and taken from the saved
                            // result.
                            bidderParamToInsert = await BidderParamRepository.Save(bidderParamToInsert);

                            // Si on récupère un id a l'insertion de l'objet
                            if (bidderParamToInsert != null && !string.IsNullOrEmpty(bidderParamToInsert.Id))
                            {
                                // On crée le formatbidderparam pour l'inserer ensuite
                                var formatBidderparam = new FormatBidderParam
                                {
                                    IdBidderParam = bidderParamToInsert.Id,
                                    IdFormat = format.Id
                                };
                                await FormatBidderParamRepository.Save(formatBidderparam);
                            }
                            else
                            {
                                // As in creation, a failure here leaves the rows already written
                                // for earlier formats in place, including the bidder param saved
                                // before the loop.
                                throw new ServiceException(ApplicationException.ErrorCodes.CREATE_FAILED, StatusCodes.Status500InternalServerError);
                            }
                        }
                       
                    }
                }
            }
            else
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
        }


        /// <summary>
        /// Methode permettant de modifier un FormatBidderParam en DataBase
        /// </summary>
        /// <param name="formatBidderParamDTO"></param>
        /// <returns></returns>
        public async Task<Result.Administrator> Update(Request.Administrator formatBidderParamDTO)
        {
            // The Id must already exist, and Save then also applies the pair check. An update
            // therefore fails with ALREADY_EXIST whenever a link with the requested format and
            // bidder-param pair is found.
            if (formatBidderParamDTO == null)
            {
                throw new ServiceException(ApplicationException.ErrorCodes.PARAMETER_NULL, StatusCodes.Status400BadRequest);
            }
            else if (!FormatBidderParamRepository.Exist(formatBidderParamDTO.Id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }
            else
            {
                return await Save(formatBidderParamDTO);
            }
        }

        public async Task Delete(string id)
        {
            // An empty id gives ID_IS_EMPTY and an unknown id gives NOT_FOUND, both with status
            // 400, before the repository deletes anything.
            if (string.IsNullOrEmpty(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
            }
            if (!FormatBidderParamRepository.Exist(id))
            {
                throw new ServiceException(ApplicationException.ErrorCodes.NOT_FOUND, StatusCodes.Status400BadRequest);
            }

            await FormatBidderParamRepository.Delete(id);
        }

        public async Task<Result.Administrator> Get(string id)
        {
            {
                if (string.IsNullOrEmpty(id))
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
                }

                FormatBidderParam formatBidderParam = await FormatBidderParamRepository.GetById(id);
                // An unknown id gives null rather than an exception.
                return formatBidderParam == null ? null : Mapper.Map<Result.Administrator>(formatBidderParam);
            }
        }

        public async Task<List<Result.Administrator>> GetAll()
        {
            List<FormatBidderParam> formatBidderParamList = await FormatBidderParamRepository.GetAll();
            // A null repository result stays null. Otherwise the whole list is mapped in one
            // AutoMapper call.
            return formatBidderParamList == null ? null : Mapper.Map<List<Result.Administrator>>(formatBidderParamList);
        }

        /// <summary>
        /// Runs the same pair lookup as Save but reports a duplicate as a model error instead of
        /// throwing, so a caller can check before saving. The ids come straight from the DTO rather
        /// than from a mapped entity. The list is empty when the pair is free and holds one entry
        /// otherwise, whose Key is the text formatBidderParamDTO produced by nameof.
        /// </summary>
        public async Task<List<EvlaVoModelError>> GetModelError(Request.Administrator formatBidderParamDTO)
        {
            var errors = new List<EvlaVoModelError>();

            var isAlreadyExistFormatBidderParam = await FormatBidderParamRepository.GetByFormatIdAndBidderParamId(formatBidderParamDTO.IdFormat, formatBidderParamDTO.IdBidderParam);

            if (isAlreadyExistFormatBidderParam != null)
            {
                errors.Add(new EvlaVoModelError
                {
                    Key = nameof(formatBidderParamDTO),
                    Message = "Ce format a déjà ce bidder param."
                });
            }

            return errors;

        }

        /// <summary>
        /// Get FormatBidderParam by format id et bidder param id
        /// </summary>
        /// <param name="idFormat"></param>
        /// <param name="idBidderParam"></param>
        /// <returns></returns>
        public async Task<Result.Administrator> GetByFormatIdAndBidderParamId(string idFormat, string idBidderParam)
        {
            {
                // Both ids are required. If either one is null or empty, the result is ID_IS_EMPTY
                // with status 400 and no lookup is made.
                if (string.IsNullOrEmpty(idFormat) || string.IsNullOrEmpty(idBidderParam))
                {
                    throw new ServiceException(ApplicationException.ErrorCodes.ID_IS_EMPTY, StatusCodes.Status400BadRequest);
                }

                FormatBidderParam formatBidderParam = await FormatBidderParamRepository.GetByFormatIdAndBidderParamId(idFormat, idBidderParam);
                // The lookup result goes straight to AutoMapper, without the null branch that Get
                // uses.
                return Mapper.Map<Result.Administrator>(formatBidderParam);
            }
        }

        /// <summary>
        /// Get list of FormatBidderParam by BidderParam id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<List<Result.Administrator>> GetByBidderParamId(string id)
        {
            {
                // The id goes to the repository as given, with no emptiness check as in Get. The
                // returned list is then mapped in a single AutoMapper call.
                List<FormatBidderParam> formatBidderParamList = await FormatBidderParamRepository.GetByBidderParamId(id);
                return Mapper.Map<List<Result.Administrator>>(formatBidderParamList);
            }
        }
    }
}
