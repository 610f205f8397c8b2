/*
 * Declares four asynchronous publisher queries, each taking an AggregatedAdDisplayFilter and
 * returning a list of DisplayStatDTOPublisher. No write or import method is declared here.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    /// <summary>
    /// Publisher view of display statistics.
    /// </summary>
    public interface IDisplayStatServicePublisher
    {
        Task<List<DisplayStatDTOPublisher>> GetByFilter(AggregatedAdDisplayFilter filter);
        Task<List<DisplayStatDTOPublisher>> GetByFilterV2(AggregatedAdDisplayFilter filter);
        Task<List<DisplayStatDTOPublisher>> GetByDay(AggregatedAdDisplayFilter filter);
        Task<List<DisplayStatDTOPublisher>> GetBySiteFormat(AggregatedAdDisplayFilter filter);
    }
}
