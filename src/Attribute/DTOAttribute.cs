/*
 * Marker attribute for fields only, with no data, not inherited by derived classes.
 */
using System;

namespace Biding.Database.Attribute
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    internal class DTOAttribute : System.Attribute
    {
        public DTOAttribute() { }
    }
}
