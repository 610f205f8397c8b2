/*
 * Declares the asynchronous contract for bidder statements. The aliases RequestAdministrator and
 * ResultAdministrator name the nested Administrator types of BidderStatementDTO. Writes take a
 * request and return a result, except Delete, which takes only a string id and yields no value.
 */
using Biding.Database.Models;
using ExcelDataReader;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RequestAdministrator = Biding.Database.DTO.BidderStatementDTO.Request.Administrator;
using ResultAdministrator = Biding.Database.DTO.BidderStatementDTO.Result.Administrator;

namespace Biding.Database.Service
{
    /// <summary>
    /// Bidder statements: CRUD, partner report imports and daily generation.
    /// </summary>
    public interface IBidderStatementService
    {
        Task<ResultAdministrator> Create(RequestAdministrator bidderStatementDTO);
        Task<ResultAdministrator> Update(RequestAdministrator bidderStatementDTO);
        Task Delete(string id);
        Task<ResultAdministrator> Get(string id);
        Task<List<ResultAdministrator>> GetAll();
        Task<List<ResultAdministrator>> GetByFilter(BidderStatementFilter filter);
        /// <summary>
        /// Each import takes an ExcelDataReader from the caller and reports its outcome only as a
        /// bool.
        /// </summary>
        Task<bool> ImportYahooDatas(IExcelDataReader excelDataReader);
        Task<bool> ImportYahooDatasV2(IExcelDataReader excelDataReader);
        Task<bool> ImportRubiconDatas(IExcelDataReader excelDataReader);
        /// <summary>
        /// limit is optional and defaults to 0 when the caller omits it.
        /// </summary>
        Task<bool> GenerateBidderStatementsForADay(DateTime day, int limit = 0);
        Task<bool> IsInit();
        /// <summary>
        /// SplitList is the only synchronous member. It takes a list of BidderStatement, returns a
        /// list of lists, and nSize defaults to 1300.
        /// </summary>
        List<List<BidderStatement>> SplitList(List<BidderStatement> locations, int nSize = 1300);
    }
}
