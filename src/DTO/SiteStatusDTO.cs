/*
 * Carries a site status name. Request and Result are classes here, not struct containers.
 */
namespace Biding.Database.DTO
{
    public class SiteStatusDTO
    {
        public class Request : DTO
        {
            public string Name { get; set; }
        }

        public class Result : DTO
        {
            public string Name { get; set; }
        }
    }
}
