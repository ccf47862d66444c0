// Stand-in for the IDE platform host (not rebuilt): members of host types that part 574 (library manager plug-in)
// calls and the earlier stand-ins lack. Called members only.
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
   public partial interface ITemporaryFileService
   {
      /// <summary>Creates (if needed) a temporary folder of that name and returns its path.</summary>
      string GetTempFolder(string stName);
   }

   public sealed partial class HostTemporaryFileService
   {
      public string GetTempFolder(string stName)
      {
         string stPath = Path.Combine(Path.GetTempPath(), stName);
         Directory.CreateDirectory(stPath);
         return stPath;
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_QUALIFIED_ACCESS_ONLY = "qualified_only";

      /// <summary>Hides the declaration from the browsers and the input assistant.</summary>
      public const string ATTRIBUTE_HIDE = "hide";
   }

   /// <summary>A signature that carries the comment written above its declaration.</summary>
   [ReleasedInterface]
   public partial interface ISignature3 : ISignature
   {
      string Comment { get; }
   }
}
