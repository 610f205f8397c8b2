/*
 * Defines the repository for format types and the three fixed types that FormatTypeRepository
 * serves from memory.
 */
using Biding.Database.Models;
using System.Collections.Generic;

namespace Biding.Database.Repository
{
    public interface IFormatTypeRepository : IRepository<FormatType>
    {

        public static FormatType FormatTypeDisplay = new FormatType { Id = "59f42356-a285-4172-9c3b-b4130dff1d14", Name = "Display" };
        public static FormatType FormatTypeNative = new FormatType { Id = "cbd25bbb-3422-42e2-b1f8-202aeb3ea9d7", Name = "Native" };
        public static FormatType FormatTypeVideo = new FormatType { Id = "d38d9785-fecf-4484-81d1-bcee358ca5dd", Name = "Video" };

        /// <summary>
        /// Holds the three instances above, not copies, so editing FormatTypeDisplay shows through
        /// the list. The list must stay below them, because static initialisers run in textual
        /// order and earlier fields would still be null.
        /// </summary>
        public static List<FormatType> FormatTypeList = new List<FormatType>() { FormatTypeDisplay, FormatTypeNative, FormatTypeVideo };

    }
}
