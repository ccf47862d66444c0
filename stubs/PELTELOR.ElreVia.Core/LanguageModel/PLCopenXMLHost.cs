// Stand-in for the IDE platform's host members that the PLCopenXML plug-in (370) calls and the other
// stand-in files do not give yet (the host is not rebuilt): build property flags, language model
// initializations and attributes, project structure and message storage members. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The build property of an object in its newer version (the OPC UA data model, 479, names it in this namespace).</summary>
   [ReleasedInterface]
   public interface IBuildProperty2 : PELTELOR.ElreVia.Core.Objects.IBuildProperty
   {
      /// <summary>The object is linked into the application even where nothing calls it.</summary>
      bool LinkAlways { get; set; }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial interface IBuildProperty
   {
      /// <summary>The object may call system functions.</summary>
      bool EnableSystemCall { get; set; }

      /// <summary>The compiler defines of the object, comma separated.</summary>
      string CompilerDefines { get; set; }
   }

   public static class ObjectManagerAddObject
   {
      extension(IObjectManager objectManager)
      {
         /// <summary>Adds the object as the last one below its parent.</summary>
         public Guid AddObject(int nProjectHandle, Guid parentObjectGuid, Guid objectGuid, IObject obj, string stName) => objectManager.AddObject(nProjectHandle, parentObjectGuid, objectGuid, obj, stName, -1);
      }
   }

   public partial interface IObject
   {
      /// <summary>The namespace in which the object's name must be unique.</summary>
      Guid Namespace { get; }

      /// <summary>Tells the object that it was given a new name.</summary>
      void HandleRenamed();
   }

   public partial class FolderObject
   {
      public Guid Namespace => Guid.Empty;

      public void HandleRenamed()
      {
      }
   }

   public partial class UnknownObject
   {
      public Guid Namespace => Guid.Empty;

      public void HandleRenamed()
      {
      }
   }

   public partial interface IProjectStructure
   {
      /// <summary>Adds the object at the top of the project.</summary>
      IPSNode AddNode(Guid objectGuid, IObject obj, string stName);
   }

   public partial class ObjectCancelEventArgs
   {
      public ObjectCancelEventArgs(int nProjectHandle, Guid objectGuid, int nIndex)
      {
         ProjectHandle = nProjectHandle;
         ObjectGuid = objectGuid;
         Index = nIndex;
      }

      /// <summary>The position of the object below its parent; -1 where it does not matter.</summary>
      public int Index { get; }
   }
}

namespace PELTELOR.ElreVia.Core
{
   [ReleasedDelegate]
   public delegate void ProjectChangedEventHandler(IProject project);

   public partial interface IProject
   {
      /// <summary>Raised when the selection in the project's navigators changes.</summary>
      event ProjectChangedEventHandler SelectionChanged;
   }

   public static class EngineLanguageModelUpdateSuppression
   {
      extension(IEngine10 engine)
      {
         // The host's language model is not rebuilt, so there are no updates to hold back during an import.
         public void BeginSuppressUpdateLanguageModel()
         {
         }

         public void EndSuppressUpdateLanguageModel()
         {
         }
      }
   }

}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ISignature
   {
      // The variables of each scope (read by the IEC exchange plug-in, 507).
      IVariable[] Locals { get; }

      IVariable[] Temps { get; }

      IVariable[] Externals { get; }
   }

   public partial interface IVariable3
   {
      /// <summary>The inputs assigned in the variable's declaration (of a function block instance).</summary>
      IAssignmentExpression[] InputAssignments { get; }
   }

   /// <summary>An empty operand, such as the missing side of an assignment.</summary>
   [ReleasedInterface]
   public interface INullExpression : IExpression
   {
   }

   /// <summary>An array initialization: [1, 2, 3(0)].</summary>
   [ReleasedInterface]
   public interface IArrayInitialization : IExpression
   {
      IExpression[] InitValues { get; }
   }

   /// <summary>A repeated value of an array initialization: 3(0).</summary>
   [ReleasedInterface]
   public interface IMultipleIndexInitialization : IExpression
   {
      int Number { get; }

      IExpression Value { get; }

      /// <summary>The repeat count evaluated in a scope (the auto-declare init values, 021); bGood false where it is no constant.</summary>
      int NumberInt(out bool bGood, IScope scope);
   }

   public static partial class CompileAttributes
   {
      // Internal attributes the PLCopenXML plug-in (370) leaves out of an export.
      public const string ATTRIBUTE_IGNORE_DUPLICATE = "ignore_duplicate";
      public const string ATTRIBUTE_IMPLICIT_CODE = "implicit_code";
      public const string ATTRIBUTE_LINK_ID = "link_id";
   }

   public static class LanguageModelManager17PreCompileContexts
   {
      extension(ILanguageModelManager17 manager)
      {
         /// <summary>The precompile contexts of the applications and/or libraries.</summary>
         public IPreCompileContext[] AllPreCompileContexts(bool bApplications, bool bLibraries) => ((ILanguageModelManager21)manager).AllPreCompileContexts(bApplications, bLibraries);
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>
   /// The platform's build property of an object (created through the host by its interface): whether and how the
   /// object takes part in the build of its application.
   /// </summary>
   [TypeGuid("{24568A24-C491-472c-A21F-EE5D33859FAB}")]
   public class BuildProperty : IBuildProperty2, IBuildProperty3
   {
      public bool ExcludeFromBuild { get; set; }

      public bool ExcludeFromBuildLocal { get; set; }

      public bool External { get; set; }

      public bool EnableSystemCall { get; set; }

      public bool LinkAlways { get; set; }

      public string CompilerDefines { get; set; } = string.Empty;
   }
}
