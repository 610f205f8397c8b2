/*
 * Serves visitor-number ranges from a fixed in-memory list of four values taken from the
 * interface, so no database is queried, and each lookup scans that list by Id.
 */
using Biding.Database.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public class GarraVoVisitorsNumberRepository : IGarraVoVisitorsNumberRepository
    {
        /// <summary>
        /// Built once per instance in the constructor and never changed here.
        /// </summary>
        private readonly List<GarraVoVisitorsNumber> GarraVoVisitorsNumberList;

        public GarraVoVisitorsNumberRepository()
        {
            GarraVoVisitorsNumberList = new List<GarraVoVisitorsNumber>() 
            {
                IGarraVoVisitorsNumberRepository.GarraVoVisitorsNumber25K100K,
                IGarraVoVisitorsNumberRepository.GarraVoVisitorsNumber100K500K,
                IGarraVoVisitorsNumberRepository.GarraVoVisitorsNumber500K1M,
                IGarraVoVisitorsNumberRepository.GarraVoVisitorsNumber1MPlus
            };
        }

        public bool Exist(string id)
        {
            return GarraVoVisitorsNumberList.Where(vn => vn.Id == id).Any();
        }

        public async Task<List<GarraVoVisitorsNumber>> GetAll()
        {
            // Hands back the list itself, not a copy, so changes a caller makes to it show up in
            // later calls.
            return GarraVoVisitorsNumberList;
        }

        public async Task<GarraVoVisitorsNumber> GetById(string id)
        {
            return GarraVoVisitorsNumberList.FirstOrDefault(vn => vn.Id == id);
        }
    }
}
