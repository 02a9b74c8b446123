using System;
using UnityEngine;

namespace JalleLix.Tools
{
    /// <summary>
    /// Marks a string field whose value is picked from the names a type lists, such as
    /// ASSETBUNDLES.Files for the bundle keys.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class Enum : PropertyAttribute
    {
        public Type type;

        public Enum(Type type)
        {
            this.type = type;
        }

        /// <summary>
        /// Base of the types that list the names for an Enum field.
        /// </summary>
        public class Enumeration
        {
        }
    }
}
