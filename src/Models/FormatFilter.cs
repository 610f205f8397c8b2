/*
 * Selects formats by lists of format, diffusion and JavaScript format ids.
 */
using System.Collections.Generic;

namespace Biding.Database.Models
{
    public class FormatFilter
    {
        public List<string> IdFormats { get; set; }
        public List<string> IdFormatDiffusions { get; set; }
        public List<string> IdFormatJSs { get; set; }
    }
}
