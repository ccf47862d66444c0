// Stand-in for the IDE platform's host members that part 098 (task-configuration object plug-in)
// names: the language model's simulation-mode event, the stack-size provider contract the task
// manager asks, the pre-compile utilities' constant evaluation (the compiler is not rebuilt).
// Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>Tells which PLC logic switched its simulation mode.</summary>
   public class SimulationModeArgs : EventArgs
   {
      public SimulationModeArgs(Guid plcLogicObjectGuid)
      {
         PlCLogicObjectGuid = plcLogicObjectGuid;
      }

      public Guid PlCLogicObjectGuid { get; }
   }

   public delegate void SimulationModeChangedEventHandler(object sender, SimulationModeArgs e);

   /// <summary>The names the compiler gives the generated task variables.</summary>
   [ReleasedInterface]
   public interface ITaskLMService
   {
      /// <summary>The name of the global that holds the task configuration's generated variables.</summary>
      string GeneratedTaskConfigStruct { get; }

      /// <summary>The name of a task's member in that global.</summary>
      string GetTaskMemberName(string stTaskName);
   }

   public partial interface ISignature
   {
      /// <summary>The object whose messages the signature's code reports under.</summary>
      Guid MessageGuid { get; }

      /// <summary>The id of the signature that holds this one; -1 where none does.</summary>
      int ParentSignatureId { get; }
   }

   public partial interface IScanner
   {
      /// <summary>Whether blanks and line breaks are handed out as tokens.</summary>
      bool IncludeWhitespaces { get; set; }

      /// <summary>The value of an integer literal token, whether it is bracketed (negated), its type prefix and whether it has a sign.</summary>
      void GetInteger(IToken token, out ulong ulValue, out bool bHasBrackets, out Operator typePrefix, out bool bHasSign);

      /// <summary>The value of an LTIME literal token in nanoseconds; bOverflow when it does not fit.</summary>
      void GetLDuration(IToken token, out ulong ulNanoseconds, out bool bOverflow);
   }

   public static partial class GuidHelper
   {
      /// <summary>A name-based guid for a name within one object of a type: the object's guid and the name, in the type's namespace.</summary>
      public static Guid CreateNameBasedGuid(Guid namespaceGuid, Guid objectGuid, string stName, UUIDVersion version)
      {
         return CreateNameBasedGuid(namespaceGuid, objectGuid.ToString("B") + stName, version);
      }
   }

   /// <summary>Gives the stack size that an application's task configuration sets; 0 leaves it to the task manager.</summary>
   [ReleasedInterface]
   public interface ITaskStackSizeProvider
   {
      uint GetOverriddenStackSize(int nProjectHandle, Guid guidApplication);
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>The arguments of ObjectAdded where the object was pasted: the pasted object.</summary>
   public partial class ObjectAddedEventArgs2 : ObjectAddedEventArgs
   {
      public ObjectAddedEventArgs2(int nProjectHandle, Guid objectGuid, int nIndex, IPastedObject pastedObject)
         : base(nProjectHandle, objectGuid, nIndex, pastedObject)
      {
      }
   }
}

namespace PELTELOR.ElreVia.Utils.Uuids
{
   /// <summary>The platform's UUID helpers' namespace: part 098 names it in a using line only.</summary>
   internal static class UuidsNamespace { }
}

namespace PELTELOR.ElreVia.LanguageModelModel.LanguageModel
{
   /// <summary>The platform's language-model model namespace: part 098 names it in a using line only.</summary>
   internal static class LanguageModelModelNamespace { }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   public partial interface ILanguageModelUtilities
   {
      IPreCompileUtilities PreCompileUtils { get; }
   }

   [ReleasedInterface]
   public interface IPreCompileUtilities5 : IPreCompileUtilities
   {
   }

   /// <summary>The scope a constant expression is evaluated in.</summary>
   [ReleasedInterface]
   public interface IEvaluationContext
   {
   }

   /// <summary>Folds a constant expression to its value.</summary>
   [ReleasedInterface]
   public interface IConstantEvaluator
   {
      /// <summary>The value of the expression; throws LanguageModelUtilitiesException where it is not constant.</summary>
      PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue Evaluate(string stExpression);
   }

   /// <summary>Thrown where the language model utilities cannot do what they are asked.</summary>
   [Serializable]
   public class LanguageModelUtilitiesException : Exception
   {
      public LanguageModelUtilitiesException(string stMessage)
         : base(stMessage)
      {
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>An object that knows the index a sub-object will take among its ordered sub-objects before it is added.</summary>
   [ReleasedInterface]
   public interface IKnowMyOrderedSubObjectsInAdvance
   {
      /// <summary>The index the object takes; -1 where it is not one of the ordered sub-objects.</summary>
      int GetEnvisionedIndexOf(int nProjectHandle, Guid objectGuid);
   }
}

namespace PELTELOR.ElreVia.LicenseManagement
{
   using PELTELOR.ElreVia.Core.LanguageModel;

   /// <summary>Tells the licence metrics which compiled code is the user's own and which is generated for a plug-in's objects.</summary>
   [ReleasedInterface]
   public interface ILicensedCodeExclusionFilter
   {
      bool IsUserCode(ISignature sign, ICompiledPOU pou, ILMCompiledApplicationSet comcon);
   }
}

// Platform namespaces that part 133 (task object) names in using lines only.
namespace PELTELOR.ElreVia.Core.Applications { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.MessageService { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.Core.TextDocument { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.EngineWin { public static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.OnlineWin { public static class NamespaceDoc { } }

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>The generic result codes of an object's checks.</summary>
   public enum GenericReturnCode
   {
      Ok = 0,
      ErrorUnknown = -1
   }

   /// <summary>A pasted object with where it came from and where it goes.</summary>
   [ReleasedInterface]
   public interface IPastedObject2 : IPastedObject
   {
      string Name { get; }

      new Guid ParentSVNodeGuid { get; set; }

      Guid SrcParentSVNodeGuid { get; }

      int PastePosition { get; set; }

      int SrcChildIndex { get; }

      // Gives the pasted object another name; called by the cam editor plug-in (614).
      void ChangeName(string stNewName);
   }

   /// <summary>Whether a change of the project structure comes from an undo, a redo or neither.</summary>
   public enum TransactionContext
   {
      None,
      Undo,
      Redo,
      // The EtherCAT editor's (035) names: undo and redo steps, changes while a project is opened or saved, and a copy.
      Step_Undo = Undo,
      Step_Redo = Redo,
      OpenSave = 4405,
      Copy = 4406,
      // The CIP notifications' (034) names: changes while a transaction is cleaned up or rolled back.
      Cleanup = 10250,
      RollBack = 10251
   }

   /// <summary>Change event arguments that also tell the transaction the change comes from.</summary>
   public class PSChangedEventArgs3 : PSChangedEventArgs2
   {
      public PSChangedEventArgs3(int nProjectHandle, IPSChange[] changes, TransactionContext transactionContext)
         : base(nProjectHandle, changes)
      {
         TransactionContext = transactionContext;
      }

      public TransactionContext TransactionContext { get; private set; }
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   public static class OnlineManagerApplications
   {
      /// <summary>The online application of that guid; null where it is not known.</summary>
      public static IOnlineApplication GetApplication(this IOnlineManager manager, Guid guidApplication)
      {
         return ((IOnlineManager6)manager).GetApplication(guidApplication);
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   [ReleasedInterface]
   public interface IProject3 : IProject
   {
      /// <summary>Marks the project as changed or unchanged.</summary>
      void SetDirty(bool bDirty);
   }
}
