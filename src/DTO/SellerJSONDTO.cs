/*
 * Wraps a whole seller list document for administrators: seller and identifier entries plus
 * contact, version and extension fields. The Request and Result shapes have identical members.
 */
using System;
using System.Collections.Generic;
using Biding.Database.Models;

namespace Biding.Database.DTO
{
    public class SellerJSONDTO : DTO
    {
        public struct Request
        {
            public class Administrator : DTO
            {
                /// <summary>
                /// Not initialized, so it is null until assigned, and code iterating it must handle
                /// null.
                /// </summary>
                public List<SellersSellerJSON> Sellers { get; set; }
                public List<IdentifierSellerJSON> Identifiers { get; set; }
                public string ContactEmail { get; set; }
                public string ContactAddress { get; set; }
                public string Version { get; set; }
                public string Ext { get; set; }

            }
        }
        public struct Result
        {
            public class Administrator : DTO
            {
                /// <summary>
                /// Has the same null default as the request list.
                /// </summary>
                public List<SellersSellerJSON> Sellers { get; set; }
                public List<IdentifierSellerJSON> Identifiers { get; set; }
                public string ContactEmail { get; set; }
                public string ContactAddress { get; set; }
                public string Version { get; set; }
                public string Ext { get; set; }

            }
        }
    }
}
