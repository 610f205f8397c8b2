/*
 * Carries a prospect status name in Request and Result classes, both deriving from DTO.
 */
namespace Biding.Database.DTO
{
    public class SiteProspectStatusDTO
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
