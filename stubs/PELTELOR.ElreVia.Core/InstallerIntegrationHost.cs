// Stand-in for the IDE platform host (not rebuilt): the project members, the profile read with its name and
// the namespaces that the installer integration (part 513) names. Called members only.
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.Core
{
   /// <summary>A project that records whether the user saved it himself.</summary>
   [Components.ReleasedInterface]
   public interface IProject5 : IProject
   {
      bool ExplicitlySaved { get; set; }
   }

   /// <summary>A project that records the add-ons installed when it was saved last.</summary>
   [Components.ReleasedInterface]
   public interface IProject7 : IProject
   {
      IEnumerable<IAddOnPresentDuringSave> AddOnsPresentDuringLastSave { get; }
   }

   /// <summary>An add-on (a package) that was installed when the project was saved.</summary>
   [Components.ReleasedInterface]
   public interface IAddOnPresentDuringSave
   {
      Guid PackageId { get; }

      Version PackageVersion { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   public partial class Profile
   {
      /// <summary>Reads a profile file of the profiles folder; its name is the file's name.</summary>
      public Profile FromFile(string stFile, out string stProfileName)
      {
         stProfileName = Path.GetFileNameWithoutExtension(stFile);
         return Load(stFile);
      }
   }
}

// Namespaces that part 513 names in using lines only (placeholders, so the using lines resolve).
namespace PELTELOR.ElreVia.Msg.Win32
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.Objects.Features
{
   public static class NamespaceDoc { }
}

namespace PELTELOR.ElreVia.Core.AssemblyInformation
{
   public static class NamespaceDoc { }
}

namespace ELREVIA.Plugins.Terminology
{
   public static class NamespaceDoc { }
}
