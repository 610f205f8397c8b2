/*
 * Base class that gives derived DTOs a string Id plus creation and modification times.
 */
using System;

namespace Biding.Database.DTO
{
    public abstract class DTO
    {
        public string Id { get; set; }
        /// <summary>
        /// Both dates are non-nullable and read DateTime.MinValue until something sets them.
        /// </summary>
        public DateTime CreationDate { get; set; }
        public DateTime ModificationDate { get; set; }
    }
}
