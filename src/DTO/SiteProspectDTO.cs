/*
 * Describes a prospective site and its contact in Request and Result shapes, each nested in a
 * struct used as a container. The administrator and commercial shapes have the same members: name,
 * domain, status id, last mail date, notes, user id and contact details. The publisher shapes
 * declare none. No member carries a validation attribute, so empty or missing values pass model
 * validation.
 */
using System;

namespace Biding.Database.DTO
{
    public class SiteProspectDTO : DTO
    {
        public struct Request
        {
            public class Administrator : DTO
            {
                #region administré

                public string Name { get; set; }
                public string Domain { get; set; }
                public string IdSiteProspectStatus { get; set; }
                /// <summary>
                /// Non-nullable DateTime, so a prospect never mailed cannot be null and reads as
                /// DateTime.MinValue unless set.
                /// </summary>
                public DateTime LastMail { get; set; }
                public string Informations { get; set; }
                public string IdUser { get; set; }
                public string ContactFirstName { get; set; }
                public string ContactLastName { get; set; }
                public string ContactMeans { get; set; }

                #endregion
            }

            /// <summary>
            /// Declares no members of its own, so a publisher request carries nothing specific to
            /// prospects.
            /// </summary>
            public class Publisher : DTO
            {

            }

            /// <summary>
            /// Has the same members as the administrator request. The two shapes share no base
            /// beyond DTO, so a new field must be added to each.
            /// </summary>
            public class Commercial : DTO
            {
                #region administré

                public string Name { get; set; }
                public string Domain { get; set; }
                public string IdSiteProspectStatus { get; set; }
                public DateTime LastMail { get; set; }
                public string Informations { get; set; }
                public string IdUser { get; set; }
                public string ContactFirstName { get; set; }
                public string ContactLastName { get; set; }
                public string ContactMeans { get; set; }

                #endregion
            }
        }

        public struct Result
        {
            public class Administrator : DTO
            {
                #region administré

                public string Name { get; set; }
                public string Domain { get; set; }
                public string IdSiteProspectStatus { get; set; }
                /// <summary>
                /// Reads as DateTime.MinValue when unset, as in the requests.
                /// </summary>
                public DateTime LastMail { get; set; }
                public string Informations { get; set; }
                public string IdUser { get; set; }
                public string ContactFirstName { get; set; }
                public string ContactLastName { get; set; }
                public string ContactMeans { get; set; }

                #endregion
            }

            /// <summary>
            /// Declares no members of its own.
            /// </summary>
            public class Publisher : DTO
            {

            }

            public class Commercial : DTO
            {
                #region administré

                public string Name { get; set; }
                public string Domain { get; set; }
                public string IdSiteProspectStatus { get; set; }
                public DateTime LastMail { get; set; }
                public string Informations { get; set; }
                public string IdUser { get; set; }
                public string ContactFirstName { get; set; }
                public string ContactLastName { get; set; }
                public string ContactMeans { get; set; }

                #endregion
            }
        }
    }
}
