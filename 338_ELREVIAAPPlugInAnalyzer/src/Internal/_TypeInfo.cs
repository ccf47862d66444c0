/*
 * Models analyzed types as a hierarchy: the abstract base holds name, assembly, release flag,
 * Guid, forwarding source and base and interface names; classes, interfaces and structs add member
 * sets, enums name-to-value maps, and delegates a method string.
 */
using System.Collections.Generic;

namespace ELREVIA.APPlugInAnalyzer.Internal {

  internal abstract class _TypeInfo {
    public string FullName { get; set; } = null!;

    /// <summary>
    /// Its _AssemblyInfo also holds _TypeInfo objects in Types, so the two can reference each
    /// other.
    /// </summary>
    public _AssemblyInfo AssemblyInfo { get; set; } = null!;

    public bool Released { get; set; }

    public System.Guid TypeGuid { get; set; } = default;

    public string? APTypeForwardedFrom { get; set; }

    public ICollection<string>? BaseTypeRefNames { get; set; }

    public ICollection<string>? InterfaceRefNames { get; set; }
  }

  internal abstract class _TypeWithMembersInfo : _TypeInfo {
    public string? SystemInterface { get; set; }

    public HashSet<string> Members { get; set; } = null!;
  }

  internal class _ClassInfo : _TypeWithMembersInfo { }

  internal class _InterfaceInfo : _TypeWithMembersInfo { }

  internal class _StructInfo : _TypeWithMembersInfo {}

  internal class _EnumInfo : _TypeInfo {
    public IDictionary<string, string> Values { get; set; } = null!;
  }

  internal class _DelegateInfo : _TypeInfo {
    public string Method { get; set; } = null!;
  }

}
