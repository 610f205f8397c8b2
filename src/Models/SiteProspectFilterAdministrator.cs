/*
 * Holds site prospect filter criteria: lists of prospect, status and user ids, nullable begin and
 * end pairs for creation, modification and last email dates, start and end integers, and a
 * prospect name.
 */
using System;
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class SiteProspectFilterAdministrator
    {
        public List<string> IdSiteProspects { get; set; }
        public List<string> IdSiteProspectStatus { get; set; }
        public List<string> IdUsers { get; set; }
        public DateTime? BeginCreationDate { get; set; }
        public DateTime? EndCreationDate { get; set; }
        public DateTime? BeginModificationDate { get; set; }
        public DateTime? EndModificationDate { get; set; }
        public DateTime? BeginLastEmail { get; set; }
        public DateTime? EndLastEmail { get; set; }
        /// <summary>
        /// start and end are plain ints, so they read 0 when a request omits them.
        /// </summary>
        public int start { get; set; }
        public int end { get; set; }
        public string siteProspectName { get; set; }
    }
}
