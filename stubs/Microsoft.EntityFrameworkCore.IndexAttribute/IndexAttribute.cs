// Stand-in for Microsoft.EntityFrameworkCore.IndexAttribute (Entity Framework Core 5 and later). Entity
// Framework Core 3.1 does not read it: a context that needs the index configures it in its model.
using System;

namespace Microsoft.EntityFrameworkCore
{
    /// <summary>
    /// Names the properties of an index of the entity type it marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IndexAttribute : Attribute
    {
        public IndexAttribute(params string[] propertyNames)
        {
            PropertyNames = propertyNames;
        }

        public string[] PropertyNames { get; }

        public bool IsUnique { get; set; }
    }
}
