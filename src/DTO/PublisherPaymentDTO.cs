/*
 * Describes publisher payment records per role in Request and Result shapes, each nested in a
 * struct that only groups them. The administrator request carries site, commercial and publisher
 * ids, with income split into total, commercial and publisher parts in euros and dollars. Results
 * add display names, and the publisher result keeps only its own share. Nothing here computes any
 * split, so the commission and income figures are independent values.
 */
using System;

namespace Biding.Database.DTO
{
    public class PublisherPaymentDTO
    {
        /// <summary>
        /// Struct with no fields of its own. It only scopes the nested role classes, which are
        /// therefore named like PublisherPaymentDTO.Request.Administrator.
        /// </summary>
        public struct Request
        {
            public class Administrator : DTO
            {
                public string IdSite { get; set; }
                public string IdCommercial { get; set; }
                public string IdPublisher { get; set; }
                /// <summary>
                /// This is an int, so values above 2,147,483,647 do not fit.
                /// </summary>
                public int Impressions { get; set; }
                public decimal IncomesEuros { get; set; }
                public decimal IncomesDollars { get; set; }
                public decimal CommissionCommercial { get; set; }
                public decimal CommercialIncomesEuros { get; set; }
                public decimal CommercialIncomesDollars { get; set; }
                public decimal PublisherIncomesEuros { get; set; }
                public decimal PublisherIncomesDollars { get; set; }
                /// <summary>
                /// Non-nullable DateTime, so an unset date reads as DateTime.MinValue rather than
                /// null.
                /// </summary>
                public DateTime Date { get; set; }
                public Boolean Paid { get; set; }
            }

            /// <summary>
            /// Declares no members of its own.
            /// </summary>
            public class Publisher : DTO
            {

            }

            public class Commercial : DTO
            {

            }
        }

        public struct Result
        {
            public class Administrator : DTO
            {
                public string IdSite { get; set; }
                public string SiteName { get; set; }
                public string IdCommercial { get; set; }
                public string CommercialName { get; set; }
                public string IdPublisher { get; set; }
                public string PublisherName { get; set; }
                public int Impressions { get; set; }
                public decimal IncomesEuros { get; set; }
                public decimal IncomesDollars { get; set; }
                public decimal CommissionCommercial { get; set; }
                public decimal CommercialIncomesEuros { get; set; }
                public decimal CommercialIncomesDollars { get; set; }
                public decimal PublisherIncomesEuros { get; set; }
                public decimal PublisherIncomesDollars { get; set; }
                public DateTime Date { get; set; }
                public Boolean Paid { get; set; }
            }

            /// <summary>
            /// Publisher result: it holds only the site, impressions, publisher share, date and
            /// paid flag, with no commercial, commission or total income fields.
            /// </summary>
            public class Publisher : DTO
            {
                public string IdSite { get; set; }
                public string SiteName { get; set; }
                public int Impressions { get; set; }
                public decimal PublisherIncomesEuros { get; set; }
                public decimal PublisherIncomesDollars { get; set; }
                public DateTime Date { get; set; }
                public Boolean Paid { get; set; }
            }

            /// <summary>
            /// Has the same members as Result.Administrator, so the role view is told apart only by
            /// its type.
            /// </summary>
            public class Commercial : DTO
            {
                public string IdSite { get; set; }
                public string SiteName { get; set; }
                public string IdCommercial { get; set; }
                public string CommercialName { get; set; }
                public string IdPublisher { get; set; }
                public string PublisherName { get; set; }
                public int Impressions { get; set; }
                public decimal IncomesEuros { get; set; }
                public decimal IncomesDollars { get; set; }
                public decimal CommissionCommercial { get; set; }
                public decimal CommercialIncomesEuros { get; set; }
                public decimal CommercialIncomesDollars { get; set; }
                public decimal PublisherIncomesEuros { get; set; }
                public decimal PublisherIncomesDollars { get; set; }
                public DateTime Date { get; set; }
                public Boolean Paid { get; set; }
            }
        }
    }
}
