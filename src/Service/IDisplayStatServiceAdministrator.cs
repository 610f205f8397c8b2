/*
 * Declares asynchronous administrator operations on display statistics, exchanging
 * DisplayStatDTOAdministrator. The read variants all take the same AggregatedAdDisplayFilter, and
 * the import methods report their outcome only as a bool.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Administrator display statistics: reads, generation and partner report imports.
    /// </summary>
    public interface IDisplayStatServiceAdministrator
    {
        Task<DisplayStatDTOAdministrator> ManualSave(DisplayStatDTOAdministrator displayStatDTO);
        Task Delete(string id);
        /// <summary>
        /// Both period bounds are passed as DateTime, and the task carries no result.
        /// </summary>
        Task GenerateByPeriod(DateTime beginDate, DateTime endDate);
        Task<List<DisplayStatDTOAdministrator>> GetByFilter(AggregatedAdDisplayFilter filter);
        Task<List<DisplayStatDTOAdministrator>> GetByDay(AggregatedAdDisplayFilter filter);
        Task<List<DisplayStatDTOAdministrator>> GetByFilterV2(AggregatedAdDisplayFilter filter);
        Task<List<DisplayStatDTOAdministrator>> GetDetailsByFilter(AggregatedAdDisplayFilter filter);
        Task<List<DisplayStatDTOAdministrator>> GetByFilterOld(AggregatedAdDisplayFilter filter);
        Task GenerateAll();
        /// <summary>
        /// The three file imports read text from a StreamReader. idSite defaults to an empty string
        /// when omitted.
        /// </summary>
        Task<bool> ImportAdsplusFile(StreamReader reader, string idSite = "");
        Task<bool> ImportHilltopadsFile(StreamReader reader, string idSite = "");
        Task<bool> ImportMonetagFile(StreamReader reader, string idSite = "");
        /// <summary>
        /// Unlike the file imports, this one takes an AggregatedAdDisplayFilter instead of a
        /// reader.
        /// </summary>
        Task<bool> ImportGarraVo(AggregatedAdDisplayFilter filter);
    }
}
