using System.Collections.Generic;
using System.Reflection;

namespace ELREVIA.APPlugInAnalyzer.Internal {

  internal class _AssemblyInfo {
    public string Location { get; set; } = null!;

    public string Name { get; set; } = null!;

    public System.Version? Version { get; set; }

    public string? Culture { get; set; }

    public string? PublicKeyToken { get; set; }

    public ProcessorArchitecture ProcessorArchitecture { get; set; }

    public string? RuntimeVersion { get; set; }

    public string? Title { get; set; }

    public string? Description { get; set; }

    public string? Company { get; set; }

    public string? Product { get; set; }

    public string? Copyright { get; set; }

    public string? Trademark { get; set; }

    public _PlugInInfo? PlugInInfo { get; set; }

    public ICollection<string> ExportedTypes { get; set; } = null!;

    public ICollection<string> TypeReferences { get; set; } = null!;

    public ICollection<string> AssemblyReferences { get; set; } = null!;

    public ICollection<string> ModuleFiles { get; set; } = null!;

    public ICollection<_TypeInfo> Types { get; set; } = null!;

    public ICollection<_AdditionalFileReference> AdditionalFileReferences { get; set; } = null!;

    public string? LicenseAgreementResourceName { get; set; }
  }

}
