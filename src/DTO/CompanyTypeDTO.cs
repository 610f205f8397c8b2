/*
 * Names a company type; its id and timestamps come from the DTO base class.
 */
namespace Biding.Database.DTO
{
    public class CompanyTypeDTO : DTO
    {
        public string Name { get; set; }

        public CompanyTypeDTO() : base()
        {

        }
    }
}
