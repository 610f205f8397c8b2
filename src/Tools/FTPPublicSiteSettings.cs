/*
 * Holds the login, password and URL settings for an FTP site.
 */
namespace Biding.Database.Tools
{
    public class FTPPublicSiteSettings
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string Url { get; set; }
    }
}
