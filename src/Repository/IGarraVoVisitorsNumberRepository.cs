/*
 * Lists the visitor-count bands as fixed static records with short numeric string Ids and display
 * names, and declares its own read contract instead of extending the generic repository one.
 */
using System.Collections.Generic;
using Biding.Database.Models;
using System.Threading.Tasks;

namespace Biding.Database.Repository
{
    public interface IGarraVoVisitorsNumberRepository
    {
        /// <summary>
        /// Bands run in ascending audience order, from 25k up to above 1M, and their Ids follow the
        /// same order.
        /// </summary>
        public static GarraVoVisitorsNumber GarraVoVisitorsNumber25K100K = new() {Id = "2", Name = "25k - 100k" };
        public static GarraVoVisitorsNumber GarraVoVisitorsNumber100K500K = new() {Id = "3", Name = "100k - 500k" };
        public static GarraVoVisitorsNumber GarraVoVisitorsNumber500K1M = new() {Id = "4", Name = "500k - 1M" };
        public static GarraVoVisitorsNumber GarraVoVisitorsNumber1MPlus = new() {Id = "5", Name = "1M +" };

        Task<List<GarraVoVisitorsNumber>> GetAll();
        Task<GarraVoVisitorsNumber> GetById(string id);
        bool Exist(string id);
    }
}
