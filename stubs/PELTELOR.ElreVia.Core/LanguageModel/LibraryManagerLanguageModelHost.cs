// Stand-in for the IDE platform's language-model (compiler) interfaces that part 574 (library manager plug-in) names:
// the library lists, placeholder and library infos the library manager hands to the compiler, the pre-compile events
// and preconditions. The compiler host is not rebuilt. Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ILanguageModel
   {
      ILMLibraryList LMLibraryList { get; set; }
   }

   public partial interface ILanguageModelBuilder
   {
      ILanguageModel CreateLanguageModel(Guid guidApplication, Guid guidPlcLogic, Guid guidObject, string stRequiredLibraryId);

      ILMLibraryList CreateLibraryList(Guid guidObject);

      ILMPlaceholderInfo CreateLibraryPlaceholder(string stPlaceholderName, string stDefaultLibraryId, string stNamespace,
         bool bPublishSymbolsInContainer, bool bLinkAllContent, bool bLinkInSimulation, Guid resolverGuid);

      ILibParameterTable CreateLibraryParameterTable();

      ILMLibraryInfo5 CreateLibInfo(string stLibraryId, string stDefaultNamespace, string stNamespace, bool bSystemLibrary,
         bool bPublishSymbolsInContainer, bool bLinkAllContent, bool bLinkInSimulation, bool bQualifiedAccessOnly);
   }

   /// <summary>A language model that takes one library list per library pool.</summary>
   [ReleasedInterface]
   public interface ILanguageModel3 : ILanguageModel
   {
      IEnumerable<ILMLibraryList2> LMLibraryList2 { get; set; }
   }

   [ReleasedInterface]
   public interface ILanguageModelBuilder11 : ILanguageModelBuilder10
   {
      ISourcePosition CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nPosition, short nOffset, int nLength);
   }

   [ReleasedInterface]
   public interface ILanguageModelBuilder10 : ILanguageModelBuilder
   {
      ILMLibraryList CreateLibraryList(Guid guidObject, string stLibraryId);
   }

   [ReleasedInterface]
   public interface ILanguageModelProvider2 : ILanguageModelProvider
   {
   }

   /// <summary>The libraries and placeholders of one library manager, as the compiler reads them.</summary>
   [ReleasedInterface]
   public interface ILMLibraryList
   {
      void AddLibraryInfo(ILMLibraryInfo libraryInfo);

      void AddPlaceholderInfo(ILMPlaceholderInfo placeholderInfo);
   }

   [ReleasedInterface]
   public interface ILMLibraryList2 : ILMLibraryList
   {
      string LibraryId { get; }
   }

   [ReleasedInterface]
   public interface ILibParameterTable
   {
      void AddParameter(string stName, string stValue);
   }

   [ReleasedInterface]
   public interface ILMLibraryInfo
   {
      bool SystemApplication { get; set; }

      ILibParameterTable ParamTable { get; set; }
   }

   [ReleasedInterface]
   public interface ILMLibraryInfo2 : ILMLibraryInfo
   {
      bool QualifiedOnlyLocal { get; set; }
   }

   [ReleasedInterface]
   public interface ILMLibraryInfo4 : ILMLibraryInfo2
   {
      bool Optional { get; set; }
   }

   [ReleasedInterface]
   public interface ILMLibraryInfo5 : ILMLibraryInfo4
   {
      bool PoolLibrary { get; set; }

      bool PublishSymbols { get; }

      bool QualifiedOnly { get; set; }

      bool UnresolvedReference { get; set; }
   }

   [ReleasedInterface]
   public interface ILibraryPlaceholder
   {
   }

   [ReleasedInterface]
   public interface ILibraryPlaceholder2 : ILibraryPlaceholder
   {
      bool QualifiedOnlyLocal { get; set; }
   }

   [ReleasedInterface]
   public interface ILibraryPlaceholder3 : ILibraryPlaceholder2
   {
      bool Optional { get; set; }
   }

   [ReleasedInterface]
   public interface ILMPlaceholderInfo
   {
      ILibraryPlaceholder PlaceholderInfo { get; }

      ILibParameterTable ParamTable { get; set; }
   }

   /// <summary>All applications the compiler has compiled, with their signatures.</summary>
   [ReleasedInterface]
   public interface ILMCompiledApplicationSet
   {
      IEnumerable<ISignature> AllSignaturesFlat { get; }

      /// <summary>The signature of that id; null where the set holds none.</summary>
      ISignature GetSignatureById(int nSignatureId);

      /// <summary>The signature of that name; null where the set holds none (read by the OPC UA symbol publishing, 487).</summary>
      ISignature GetSignature(string stName);

      IEnumerable<ISignature> GVLSignatureSet { get; }

      uint CheckSumData { get; }
   }

   /// <summary>A condition the compiler waits for before it pre-compiles.</summary>
   [ReleasedInterface]
   public interface IPrecompilePrecondition
   {
      bool IsDone { get; }

      event EventHandler WhenDone;
   }

   /// <summary>Gives the compiler the stored parse trees of a library.</summary>
   [ReleasedInterface]
   public interface IParseTreeStreamProvider
   {
   }

   /// <summary>Raised when a library's pre-compile context has been set from its archive.</summary>
   public class SetLibraryPreCompileContextCompletionEventArgs : EventArgs
   {
      public SetLibraryPreCompileContextCompletionEventArgs(object callerData)
      {
         CallerData = callerData;
      }

      public object CallerData { get; }
   }

   /// <summary>
   /// Raised after a library's pre-compile context was applied, one call per queued context; the handler says when it
   /// has done its part (Handled), when all its post-processing is done (PostProcessDone), and may be asked to stop.
   /// </summary>
   public class SetLibraryPreCompileContextCompletionPostProcessEventArgs : EventArgs
   {
      private readonly Func<bool> _exitImmediately;

      public SetLibraryPreCompileContextCompletionPostProcessEventArgs(object callerData, bool bLast, Func<bool> exitImmediately)
      {
         CallerData = callerData;
         Last = bLast;
         _exitImmediately = exitImmediately;
      }

      public object CallerData { get; }

      public bool Last { get; }

      public bool IsHandled { get; private set; }

      public bool IsPostProcessDone { get; private set; }

      public bool ExitImmediately() => _exitImmediately != null && _exitImmediately();

      public void Handled() => IsHandled = true;

      public void PostProcessDone() => IsPostProcessDone = true;
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>An object that makes its own merger for the project compare.</summary>
   [ReleasedInterface]
   public interface IMergeableObject
   {
      IObjectMerger CreateMerger(IObject obj);
   }

   [ReleasedInterface]
   public interface IObject2 : IObject
   {
   }
}

namespace PELTELOR.ElreVia.Core
{
   /// <summary>The host's project constants.</summary>
   public static class CustomNextProjectIntfConstants
   {
      /// <summary>The handle of no project (valid handles are not negative).</summary>
      public const int HANDLE_INVALID = -1;
   }
}
