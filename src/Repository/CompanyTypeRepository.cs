using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;

using Biding.Database.Models;

namespace Biding.Database.Repository
{
    /// <summary>
    /// Company types are a fixed in-memory list taken from the constants on ICompanyTypeRepository;
    /// nothing here reads or writes the database, so the list is read-only through this repository.
    /// </summary>
    public class CompanyTypeRepository : Repository<CompanyType>,ICompanyTypeRepository
    {
        /// <summary>
        /// CompanyType list
        /// </summary>
        private readonly List<CompanyType> CompanyTypeList = new List<CompanyType>(){
            ICompanyTypeRepository.SocieteFrancaiseSoumiseATVA,
            ICompanyTypeRepository.SocieteEuropeenHorsFrance,
            ICompanyTypeRepository.SocieteHorsEurope,
            ICompanyTypeRepository.MicroEntrepriseFrancaise
        };

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="contextFactory"></param>
        public CompanyTypeRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory) : base(context, contextFactory)
        {
        }

        /// <summary>
        /// Test if the CompanyType exist in the list
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override bool Exist(string id)
        {
            // Matching is by exact, case-sensitive Id; a null id matches only a list entry whose
            // Id is also null.
            return CompanyTypeList.Where(fd => fd.Id == id).Any();
        }

        /// <summary>
        /// Test if the CompanyType is valid
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public override bool IsValid(CompanyType entity)
        {
            // Every entity counts as valid because the set is fixed and Save is not supported.
            return true;
        }

        /// <summary>
        /// Saving a CompanyType is not supported
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public override async Task<CompanyType> Save(CompanyType entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Testing if a CompanyType can be deleted is not supported
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async override Task<bool> CanDelete(string Id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deleting a CompanyType is not supported
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async override Task Delete(string id)
        {
            throw new NotSupportedException();
        }



        /// <summary>
        /// All CompanyType
        /// </summary>
        /// <returns></returns>

        public override async Task<List<CompanyType>> GetAll()
        {
            // The same list instance is returned on every call, so a caller that adds or removes
            // items changes what later calls and Exist see.
            return CompanyTypeList;
        }

        /// <summary>
        /// select CompanyType by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>

        public override async Task<CompanyType> GetById(string id)
        {
            // Returns null when no entry has this Id, rather than throwing.
            return CompanyTypeList.FirstOrDefault(e => e.Id == id);
        }

    }
}
