namespace Biding.Database.DTO
{
    /// <summary>
    /// Link between a user and a company.
    /// </summary>
    public class UserCompanyDTO
    {
        public class Request : DTO
        {
            public string IdUser { get; set; }
            public string IdCompany { get; set; }
        }

        public class Result : DTO
        {
            public string IdUser { get; set; }
            public string IdCompany { get; set; }
        }
    }
}
