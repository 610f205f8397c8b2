/*
 * Builds a JavaScript payload for a site format. It asks the repository for the format's script
 * file name and reads that file from the Js folder under the current working directory. It then
 * puts two statements in front of the file's text and returns the combined text as bytes.
 */
using Biding.Database.Repository;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Biding.Database.Service
{
    public class AdScriptService : IAdScriptService
    {
        private readonly ISiteFormatRepository SiteFormatRepository;

        public AdScriptService(ISiteFormatRepository siteFormatRepository)
        {
            this.SiteFormatRepository = siteFormatRepository;
        }

        public async Task<byte[]> GetAdScriptBySiteFormatId(string id)
        {
            string textJsToWrite = "";
            // The two prefix statements append a div whose id is the site-format id and then bind
            // that element to a variable named div. Because they come before the file's contents,
            // the format script can use div.
            string addDivScript = "document.body.innerHTML += '<div id=\"" + id + "\"></div>';";
            string getDivScript = "let div = document.getElementById(\"" + id + "\");";

            string jsName = await SiteFormatRepository.GetJsFileByIdSiteFormat(id);
            if (!String.IsNullOrEmpty(jsName)) 
            {
                // On ouvre le fichier Javascript et on le lit.
                string wholeJsFile = await File.OpenText(Path.Combine(Directory.GetCurrentDirectory(), "Js", jsName)).ReadToEndAsync();
                if (!String.IsNullOrEmpty(wholeJsFile))
                {
                    textJsToWrite = addDivScript + getDivScript + wholeJsFile;
                }
                else
                {
                    // Both failures throw a plain Exception, not a ServiceException, so no error
                    // code or HTTP status is attached.
                    throw new Exception("Le fichier javascript du format est vide");
                }
            }
            else 
            {
                throw new Exception("Le format n'a pas de fichier JS associé");
            }
            // UTF-8 encoding keeps every non-ASCII character in the stored script.
            return Encoding.UTF8.GetBytes(textJsToWrite);
        }
    }
}
