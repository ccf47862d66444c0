// Stand-in for the IDE platform host (not rebuilt): the language-model and device types that the
// device object interfaces (part 272) name, and the platform namespaces that its files name in
// using lines. Called members only.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>Where a direct (AT %I/%Q/%M) address lies.</summary>
   public enum DirectVariableLocation
   {
      Input,
      Output,
      Flag
   }

   [ReleasedInterface]
   public partial interface IDirectVariable
   {
      // Whether a direct address is left open (%I*); read by the IEC exchange plug-in (507).
      bool Incomplete { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Device
{
   [ReleasedInterface]
   public partial interface IModuleIdentification : IDeviceIdentification
   {
   }
}

// Platform namespaces that part 272's files name in using lines, with no type of them used yet.
// A namespace only exists in an assembly through a public type, so each holds this one note class.
namespace PELTELOR.ElreVia.Core.Platform
{
   /// <summary>The platform services namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Compiler
{
   /// <summary>The platform compiler namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Application
{
   /// <summary>The platform application namespace.</summary>
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Projects
{
   /// <summary>The platform projects namespace.</summary>
   public static class NamespaceDoc { }
}
