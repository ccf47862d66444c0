// Stand-in for the IDE platform host (not rebuilt), the parts the project localization plug-in (207) uses:
// the project manager's fifth version, the project's write protection and its change event, the scanner's token text and
// position, and the project structure's node list and node names. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
   [ReleasedInterface]
   public partial interface IProjects5 : IProjectManager
   {
   }

   /// <summary>How far a project is write protected.</summary>
   public enum ProjectWriteProtectionMode
   {
      WP_None,
      WP_WholeProject,
      // The names and release levels the file commands (270) read (flags: a project may be released and released for installation).
      None = WP_None,
      Unprotected = WP_None,
      Released = 2,
      ReleasedForInstallation = 4
   }

   public delegate void WriteProtectionModeChangedHandler(IProject project);

   [ReleasedInterface]
   public partial interface IProject6 : IProject
   {
      ProjectWriteProtectionMode GetWriteProtectionMode();

      void MakeWriteable(ProjectWriteProtectionMode mode);

      void SetReadOnlyAttribute();

      event WriteProtectionModeChangedHandler WriteProtectionModeChanged;
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface IToken
   {
      /// <summary>Zero-based line of the token in the scanned text.</summary>
      int SourceLine { get; }

      /// <summary>Offset of the token in the scanned text.</summary>
      int SourceOffset { get; }
   }

   public partial interface IScanner
   {
      string GetTokenText(IToken token);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IProjectStructure
   {
      IPSNode[] GetAllNodes();
   }

   public partial interface IPSNode
   {
      string GetName(bool bWithExtension);
   }
}
