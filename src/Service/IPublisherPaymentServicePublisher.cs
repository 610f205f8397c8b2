/*
 * Publisher-role payment query that does not extend IService. It offers one filtered list query
 * and no write operations.
 */
using Biding.Database.DTO;
using Biding.Database.Models;
using static Biding.Database.DTO.PublisherPaymentDTO;
using static Biding.Database.DTO.PublisherPaymentDTO.Request;
using System.Collections.Generic;
using System.Threading.Tasks;
using Request=Biding.Database.DTO.PublisherPaymentDTO.Request.Publisher;
using Result=Biding.Database.DTO.PublisherPaymentDTO.Result.Publisher;

namespace Biding.Database.Service
{
    public interface IPublisherPaymentServicePublisher
    {
        /// <summary>
        /// Takes the publisher-specific payment filter.
        /// </summary>
        Task<List<Result>> GetByFilter(PublisherPaymentFilterPublisher filter);
    }
}
