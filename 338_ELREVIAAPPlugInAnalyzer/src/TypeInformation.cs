using System;
using System.Collections.Generic;

namespace ELREVIA.APPlugInAnalyzer
{
    /*-----------------------------------------------------------------------*/
    /// <summary>Represents a type.</summary>
    public class TypeInformation
    {
        /*-------------------------------------------------------------------*/
        /// <summary>The GUID of the type.</summary>
        public Guid TypeGuid { get; set; }

        /// <summary>The name of the type.</summary>
        public string TypeName { get; set; }

        /// <summary>The system interface of the type.</summary>
        public string SystemItf { get; set; }

        /// <summary>In the case of type forwards, the dll containing the forwarded target. Null otherwise.</summary>
        public string TypeForwardedTo { get; set; }

        /// <summary>In the case of type forwards, the dll containing the originating definition. Null otherwise.</summary>
        /// <remarks> This information obtained from metadata, rather than from naming conventions.</remarks>
        public string TypeForwardedFrom { get; set; }

        /// <summary>Kind of the type member</summary>
        public TypeKind Kind { get; set; }

        /// <summary>Checksum of the type member</summary>
        public string Checksum { get; set; }

        /// <summary>In case this is an enum, member name \EnumMemberValue pairs</summary>
        public IDictionary<string, string> ReleasedEnumMembers { get; set; }

        /// <summary>Interfaces of a class/interface types that must be released</summary>
        public ICollection<string> ItfTypes { get; set; }
    }
}
