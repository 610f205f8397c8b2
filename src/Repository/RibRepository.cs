/*
 * Repository for Rib bank-detail records that converts between RibDTO and Rib around the base
 * Save. Save maps the DTO to an entity, reusing the stored row when the DTO's Id matches one,
 * calls the inherited Save inside a transaction begun on the shared context, and maps the saved
 * entity back to a DTO.
 */
using Biding.Database.Models;
using Biding.Database.ApplicationException;
using Biding.Database.DTO;

using Microsoft.EntityFrameworkCore;

using System;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class RibRepository : Repository<Rib>, IRibRepository
    {
        public RibRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory) { }

        /// <summary>
        /// Save Rib DTO
        /// </summary>
        public async Task<RibDTO> Save(RibDTO ribDTO)
        {
            if (ribDTO == null)
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            else
            {
                // The conversion runs before the transaction is opened.
                Rib rib = await RibDTOToRib(ribDTO);

                using (Microsoft.EntityFrameworkCore.Storage.IDbContextTransaction transaction = await Context.Database.BeginTransactionAsync())
                {
                    try
                    {
                        // Calls the base Save(Rib), which picks insert or update from the entity's
                        // Id and throws CommonException when validation fails or no row is
                        // written.
                        var result = await Save(rib);

                        if (result != null)
                        {
                            await transaction.CommitAsync();

                            return await RibToRibDTO(result);
                        }
                        else
                        {
                            throw new CommonException(ErrorCodes.DB_SAVE_CHANGE);
                        }
                    }
                    catch (CommonException ex)
                    {
                        // Each failure path rolls back first and then rethrows the exception to
                        // the caller.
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
        }

        /// <summary>
        /// Create Rib from RibDTO 
        /// </summary>
        public async Task<Rib> RibDTOToRib(RibDTO ribDTO)
        {
            if (ribDTO == null)
                throw new CommonException(ErrorCodes.PARAMETER_NULL);
            else
            {
                // Loading an existing row keeps its Id and creation date, so the base Save takes
                // the update path; when none matches, a new Rib without an Id is filled and Save
                // gives it a Guid.
                Rib entity = await GetById(ribDTO.Id);
                if (entity == null)
                    entity = new Rib();

                // The DTO's Id is not copied; the Id comes only from the loaded row or from Save.
                entity.IdCompany = ribDTO.IdCompany;
                entity.IBAN = ribDTO.IBAN;
                entity.BIC = ribDTO.BIC;
                entity.CodeBanque = ribDTO.CodeBanque;
                entity.CodeGuichet = ribDTO.CodeGuichet;
                entity.NumeroCompte = ribDTO.NumeroCompte;
                entity.Cle = ribDTO.Cle;
                entity.Domiciliation = ribDTO.Domiciliation;
                entity.NomTitulaire = ribDTO.NomTitulaire;

                return entity;
            }
        }

        /// <summary>
        /// Create RibDTO from Rib
        /// </summary>
        public async Task<RibDTO> RibToRibDTO(Rib rib)
        {
            // Unlike RibDTOToRib, this mapping copies the Id too.
            RibDTO ribDTO = new RibDTO
            {
                Id = rib.Id,
                IdCompany = rib.IdCompany,
                IBAN = rib.IBAN,
                BIC = rib.BIC,
                CodeBanque = rib.CodeBanque,
                CodeGuichet = rib.CodeGuichet,
                NumeroCompte = rib.NumeroCompte,
                Cle = rib.Cle,
                Domiciliation = rib.Domiciliation,
                NomTitulaire = rib.NomTitulaire
            };

            return ribDTO;
        }

    }
}
