/*
 * Stores seller records for a sellers.json feed and uploads the whole feed again over FTP each
 * time a record is saved or deleted through this repository. The filter query and the site helper
 * each open their own short-lived context from the factory. Publishing reads the first header
 * record from the seller-JSON repository, all seller records and all identifier records. It builds
 * one object from them and writes it as UTF-8 JSON over the remote file. While no header record
 * exists, saves and deletes still succeed but nothing is uploaded.
 */
using Biding.Database.Tools;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Biding.Database.ApplicationException;
using Biding.Database.Models;
using System.Linq;
using Newtonsoft.Json;
using Biding.Database.DTO;

namespace Biding.Database.Repository
{
    public class SellersSellerJSONRepository : Repository<SellersSellerJSON>, ISellersSellerJSONRepository
    {
        private readonly FTPPublicSiteSettings FtpSettings;
        ISellerJSONRepository SellerJSONRepository;
        IIdentifierSellerJSONRepository IdentifierSellerJSONRepository;
        public SellersSellerJSONRepository(BidingContext context, IDbContextFactory<BidingContext> contextFactory, ISellerJSONRepository sellerJSONRepository, IIdentifierSellerJSONRepository identifierSellerJSONRepository, FTPPublicSiteSettings ftpSettings)
            : base(context, contextFactory)
        {
            SellerJSONRepository = sellerJSONRepository;
            FtpSettings = ftpSettings;
            IdentifierSellerJSONRepository = identifierSellerJSONRepository;
        }
        /// <summary>
        /// Each non-empty list narrows the query, so lists combine with AND and values within one
        /// list with OR; null or empty lists are skipped, and an all-empty filter returns every
        /// record. For example, SellerIds {a, b} with SellerNames {x} keeps rows whose id is a or b
        /// and whose name is x.
        /// </summary>
        public async Task<List<SellersSellerJSON>> GetByFilter(SellersSellerJSONFilter filter)
        {
            // The context comes from the factory rather than the injected one and is disposed once
            // the list has been read.
            using (var _context = ContextFactory.CreateDbContext())
            {
                var request = _context.SellersSellerJSONs.Select(ssj=> ssj);

                if (filter.SellerIds != null && filter.SellerIds.Any())
                {
                    request = request?.Where(req => filter.SellerIds.Contains(req.SellerId));
                }
                if (filter.SellerNames != null && filter.SellerNames.Any())
                {
                    request = request?.Where(req => filter.SellerNames.Contains(req.Name));
                }

                if (filter.SellerDomains != null && filter.SellerDomains.Any())
                {
                    request = request?.Where(req => filter.SellerDomains.Contains(req.Domain));
                }
                
                return await request?.ToListAsync();
            }
        }
        public async Task GenerateLineForASite(Models.Site site)
        {
            using (var _context = ContextFactory.CreateDbContext())
            {
                // The Uri constructor throws when site.Domain is not an absolute URI; Host drops
                // the scheme, port and path, so only the bare host name is compared and stored.
                var domain = new Uri(site.Domain).Host;
                // The match is a substring test on the stored domain, so any stored domain that
                // contains this host, including a longer subdomain, counts as existing and stops
                // creation.
                var sellersSellerJSON = await _context.SellersSellerJSONs.Where(ssj=> ssj.Domain.Contains(domain))?.ToListAsync();

                if (sellersSellerJSON == null || sellersSellerJSON.Count == 0)
                {
                    // The new record gets a fresh GUID as its seller id, empty comment and ext,
                    // both flags at zero and the PUBLISHER type.
                    var newSellersSellerJSON = new SellersSellerJSON
                    {
                        Comment = "",
                        CreationDate = DateTime.UtcNow,
                        Domain = domain,
                        Ext = "",
                        IsConfidential = 0,
                        IsPassthrough = 0,
                        Name = site.Name,
                        ModificationDate = DateTime.UtcNow,
                        SellerId = Guid.NewGuid().ToString(),
                        SellerType = Biding.Database.Enumerations.SellerTypeEnum.PUBLISHER
                    };
                    // This calls the overridden Save, so the feed is uploaded again right after
                    // the insert.
                    await Save(newSellersSellerJSON);
                }

            }
        }
        /// <summary>
        /// Saves the entry, then publishes sellers.json again.
        /// </summary>
        public override async Task<SellersSellerJSON> Save(SellersSellerJSON entity)
        {
            var saved = await base.Save(entity);
            // If building or uploading the feed throws, the exception reaches the caller even
            // though the row is already stored.
            await GenerateNewSellerJSON();
            return saved;
        }
        /// <summary>
        /// Deletes the entry, then publishes sellers.json again.
        /// </summary>
        public override async Task Delete(string id)
        {
            await base.Delete(id);
            await GenerateNewSellerJSON();
        }
        private async Task GenerateNewSellerJSON()
        {
            // Takes the first header record; while none exists, nothing is published.
            var sellerJSON = (await SellerJSONRepository.GetAll())?.FirstOrDefault();
            if (sellerJSON == null)
            {
                return;
            }
            // This is the base repository's GetAll, so the feed always lists every stored seller,
            // not only the one just changed.
            var sellersSellerJSONs = await GetAll();
            var identifiersSellerJSONs = await IdentifierSellerJSONRepository.GetAll();

            var sellers = new List<dynamic>();
            sellersSellerJSONs.ForEach(sellerJSONDTO =>
            {
                // An ExpandoObject lets seller_type be added only when it is set, and Json.NET
                // writes only the members that were added.
                dynamic seller = new ExpandoObject();
                seller.seller_id = sellerJSONDTO.SellerId;
                seller.name = sellerJSONDTO.Name;
                seller.domain = sellerJSONDTO.Domain;
                // Only these three enum values set seller_type; any other value leaves the key out
                // of that seller's JSON object.
                if (sellerJSONDTO.SellerType == Enumerations.SellerTypeEnum.PUBLISHER) seller.seller_type = "PUBLISHER";
                if (sellerJSONDTO.SellerType == Enumerations.SellerTypeEnum.BOTH) seller.seller_type = "BOTH";
                if (sellerJSONDTO.SellerType == Enumerations.SellerTypeEnum.INTERMEDIARY) seller.seller_type = "INTERMEDIARY";
                sellers.Add(seller);
            });

            var identifiers = new List<dynamic>();
            identifiersSellerJSONs.ForEach(identifiersSellerJSON=> {
                dynamic identifierSellerJSON = new
                {
                    name = identifiersSellerJSON.Name,
                    value = identifiersSellerJSON.Value
                };
                identifiers.Add(identifierSellerJSON);
            });

            // The property names here become the JSON keys as written, so renaming one changes the
            // published feed.
            dynamic expandoObject = new
            {
                sellers = sellers,
                identifiers = identifiers,
                contact_email = sellerJSON.ContactEmail,
                contact_address = sellerJSON.ContactAddress,
                version = sellerJSON.Version,
                ext = sellerJSON.Ext
            };
            var json = JsonConvert.SerializeObject(expandoObject);

            // Destination of the FTPServer file
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(FtpSettings.Url + "/www/sellers.json");
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = new NetworkCredential(FtpSettings.Login, FtpSettings.Password);
            // Active mode is used, and UploadFile replaces any file already at this path.
            request.UsePassive = false;
            request.UseBinary = true;
            request.KeepAlive = true;

            // Copy the contents of the file to the request stream
            byte[] fileContents = System.Text.Encoding.UTF8.GetBytes(json);
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(fileContents, 0, fileContents.Length);
                request.ContentLength = fileContents.Length;
                requestStream.Close();
            }

            // GetResponse finishes the transfer and throws a WebException when the server reports
            // an error status.
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
        }
    }
}
