using System;
using System.Collections.Generic;

namespace ELREVIA.AssemblyAnalyzer
{
    /// <summary>
    /// Common facts about one public type; name, kind and owning assembly are fixed at
    /// construction, while the remaining properties are filled in later.
    /// </summary>
    internal abstract class TypeInfo
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">The type.</param>
        public TypeInfo(string fullName, FoundType type, AssemblyInfo info)
        {
            FullName = fullName;
            Type = type;
            AssemblyInfo = info;
        }

        /// <summary>
        /// The full name of the type.
        /// </summary>
        public string FullName { get; }

        /// <summary>
        /// The type kind.
        /// </summary>
        public FoundType Type { get; }

        /// <summary>
        /// The assembly info.
        /// </summary>
        public AssemblyInfo AssemblyInfo { get; }

        /// <summary>
        /// Flag that indicates whether the type is released.
        /// </summary>
        public bool Released { get; set; }

        /// <summary>
        /// The type GUID.
        /// </summary>
        public Guid TypeGuid { get; set; }

        /// <summary>
        /// Full name of type forwarding (if this exists).
        /// </summary>
        public string APTypeForwardFrom { get; set; }

        /// <summary>
        /// Path of the base object if it is abstract, otherwise <code>null</code>.
        /// </summary>
        public IList<string> BaseTypeRefNames { get; set; }

        /// <summary>
        /// The implemented interfaces.
        /// </summary>
        public IList<string> InterfaceRefNames { get; set; }

        /// <summary>
        /// The implemented interfaces for calculating the checksum.<para/>
        /// Because of compatibility, we must omit the new interfaces in the checksum if the base object is abstract.
        /// </summary>
        public IList<string> InterfaceRefNamesForChecksum { get; set; }
    }
}
