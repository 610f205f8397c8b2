/*
 * Describes a country with an English name, a French name and two ISO code strings. Unlike the
 * role-based DTOs, Request and Result here are nested classes that derive from DTO themselves, and
 * the two have the same fields.
 */
namespace Biding.Database.DTO
{
    public class CountryDTO : DTO
    {
        public CountryDTO() : base()
        {

        }

        /// <summary>
        /// Referenced as CountryDTO.Request; it keeps the base Id and timestamps.
        /// </summary>
        public class Request : DTO
        {
            public string Name { get; set; }

            public string FrenchName { get; set; }

            public string Alpha2ISOCode { get; set; }

            public string Alpha3ISOCode { get; set; }

            public Request() : base()
            {

            }
        }

        /// <summary>
        /// CountryDTO.Result is the shape that CompanyDTO result classes embed as Country.
        /// </summary>
        public class Result : DTO
        {
            public string Name { get; set; }

            public string FrenchName { get; set; }

            public string Alpha2ISOCode { get; set; }

            public string Alpha3ISOCode { get; set; }

            public Result() : base()
            {

            }
        }

    }


}
