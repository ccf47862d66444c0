// Stand-in for the IDE platform's host members that the alarm configuration objects (019) name and the other host
// pieces do not give yet (the host that loads the plug-in parts is not rebuilt): an archive writer's canonical form
// and its save by profile on the older writer contract, a registered target setting's runtime version, the instance
// paths of a compiled application query, the pre-compile utilities' library path lookup, and the global image pool
// searcher the alarm editors (018) name. Called members only;
// extension members and new interfaces, so the interfaces the test hosts implement stay as they are.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
   public static class ArchiveWriterCanonicalRepresentation
   {
      extension(IArchiveWriter3 writer)
      {
         /// <summary>The writer's canonical form (the same content gives the same bytes), where the writer has one.</summary>
         public bool WriteCanonicalRepresentation
         {
            get { return writer is IArchiveWriter4 writer4 && writer4.WriteCanonicalRepresentation; }
            set
            {
               if (writer is IArchiveWriter4 writer4 && writer4.SupportsCanonicalRepresentation)
               {
                  writer4.WriteCanonicalRepresentation = value;
               }
            }
         }

         /// <summary>Saves the object as the given profile's version would; the stand-in's writers write one version,
         /// so the object is saved as it is.</summary>
         public void Save(IArchivable2 obj, Profile profile, IArchiveReporter reporter)
         {
            writer.Save(obj);
         }
      }
   }
}

namespace PELTELOR.ElreVia.Core.TargetSettings
{
   public static class RegisteredTargetSettingRuntimeVersion
   {
      extension(IRegisteredTargetSetting setting)
      {
         /// <summary>The runtime version from which the setting's default stands; the stand-in registers its
         /// settings without one (null: no lower bound).</summary>
         public Version RuntimeVersion => null;
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class CompiledApplicationQueryInstancePaths
   {
      extension(ILMCompiledApplicationQuery query)
      {
         /// <summary>The instance paths of the signature in the compiled application, as the compile context gives them.</summary>
         public string[] InstancePaths(ISignature signature, out IVariable[] variables, out ISignature[] signatures, bool bIncludeGlobalVariableLists, bool bIncludeReferences, bool bIncludeOwnInstances)
         {
            if (query is ICompileContext8 context)
            {
               return context.InstancePaths(signature, out variables, out signatures, bIncludeGlobalVariableLists, bIncludeReferences, bIncludeOwnInstances);
            }
            variables = new IVariable[0];
            signatures = new ISignature[0];
            return new string[0];
         }
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>What the pre-compile utilities know of the libraries while they walk a project's library tree.</summary>
   public interface IGetLibInformation
   {
   }

   /// <summary>Pre-compile utilities that find the path of library items from a project down to an application.</summary>
   [ReleasedInterface]
   public interface IPreCompileUtilities4 : IPreCompileUtilities
   {
      IGetLibInformation CreateLibInfo();

      /// <summary>Fills the stack with the library items from the project down to the library that holds the
      /// application; false where no such path is found.</summary>
      bool GetItemPathFromProjectRec<TItem>(Stack<TItem> itemPathStack, IProject project, Guid applicationGuid, IProject currentProject, IGetLibInformation libInfo);
   }
}

namespace PELTELOR.ElreVia.ImagePool
{
   /// <summary>Finds the global image pool that an image id can be added to, as the alarm class editor (018) asks for
   /// it when an image id is found in no pool.</summary>
   [ReleasedInterface]
   public interface IGlobalImagePoolSearcher
   {
      /// <summary>Sets where the search starts: the project and the object (an application or not) that asks.</summary>
      void Initialize(int nProjectHandle, Guid gdSearchingObject, bool bSearchingObjIsApplication);

      /// <summary>The global image pool for the id, whether it is precompiled, and its place in the hierarchy; null where none.</summary>
      PELTELOR.ElreVia.Core.Objects.IMetaObjectStub SearchForImagePool(string stImageId, out bool bPrecompiled, out string stHierarchy);
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>Replaces tokens in expression texts (the visual element model's table rows, the alarm variable
   /// notifications): the host's replacer that 663, 666, 661 and 019 ask for.</summary>
   [ReleasedInterface]
   public interface ITokenBasedReplacer
   {
      string ReplaceTokenInString(string stOrg, string stToReplace, string stReplacement);
   }

   /// <summary>The stand-in's token replacer: each whole token (not a part of a longer identifier) is replaced,
   /// case-insensitively.</summary>
   [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ITokenBasedReplacer")]
   public class TokenBasedReplacer : ITokenBasedReplacer
   {
      public string ReplaceTokenInString(string stOrg, string stToReplace, string stReplacement)
      {
         if (string.IsNullOrEmpty(stOrg) || string.IsNullOrEmpty(stToReplace))
         {
            return stOrg;
         }
         return System.Text.RegularExpressions.Regex.Replace(stOrg,
            @"(?<![A-Za-z0-9_])" + System.Text.RegularExpressions.Regex.Escape(stToReplace) + @"(?![A-Za-z0-9_])",
            stReplacement.Replace("$", "$$"), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      }
   }
}
