// Stand-in for the platform's language-model, view and tree-table contracts that the cross-reference view (part 404)
// calls and that no part declares: the compiler's language-model plug-in that implements them is not rebuilt, the
// host hands them in. Called members only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The cross reference service that searches a name (or the names a pattern matches) in a scope.</summary>
   [ReleasedInterface]
   public interface ICrossReferenceService3 : ICrossReferenceService2
   {
      IList<ICrossReferenceNode> GetCrossReferenceNodesWithinProject(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType);

      IList<ICrossReferenceNode> GetCrossReferenceNodesWithinProject(string stName, string stScope, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType);

      IList<ICrossReferenceNode> GetCrossReferenceNodesWithinProjectAndSourceLibraries(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType);

      IList<ICrossReferenceNode> GetCrossReferenceNodesWithinProjectAndSourceLibraries(string stName, string stScope, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType);

      IList<ICrossReferenceNode> GetCrossReferenceNodesWithinSignature(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidSignature);

      IList<ICrossReferenceNode> GetCrossReferenceNodesWithinSignature(string stName, string stScope, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidSignature);

      IList<ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(Regex regex, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication);

      IList<ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(string stName, string stScope, Guid guidObject, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication);
   }

   public partial interface IPrecompileCrossReferenceService2
   {
      /// <summary>The references that the signature itself makes (its direct callees).</summary>
      IList<ICrossReferenceNode> GetDirectSignatureCrossReferences(int nSignatureId);
   }

   /// <summary>The precompile cross references of a signature, selected by flags.</summary>
   [ReleasedInterface]
   public interface IPrecompileCrossReferenceService3 : IPrecompileCrossReferenceService2
   {
      IList<ICrossReferenceNode> GetSignatureCrossReferences(int nSignatureId, SignatureCrossReferenceFlags flags);
   }

   /// <summary>Cross references collected before the precompile has finished; each Force call completes those of one symbol.</summary>
   [ReleasedInterface]
   public interface IEarlyPreCompileCrossReferenceService
   {
      IList<ICrossReferenceNode> GetEarlyVariableCrossReferences(int nSignatureId, int nVariableId);

      IList<ICrossReferenceNode> GetEarlySignatureCrossReferences(int nSignatureId, SignatureCrossReferenceFlags flags);

      void ForceVariableCrossReferences(int nSignatureId, int nVariableId);

      void ForceSignatureCrossReferences(int nSignatureId);

      void ForceSymbolCrossReferences(string stSymbol);
   }

   [ReleasedInterface]
   public interface IPreCompileContext12 : IPreCompileContext11, IPreCompileContext10
   {
      /// <summary>The signatures of the name visible in the context.</summary>
      ISignature[] FindSignature(string stName);

      /// <summary>The declarations the identifier names, seen from the object (Guid.Empty: from the context).</summary>
      IIdentifierInfo[] GetIdentifierInfoFast(Guid objectGuid, string stIdentifier);

      /// <summary>The libraries of the context (the auto-declare service, 021, reads their namespaces).</summary>
      ILibraryTable LibraryTable { get; }
   }

   public partial interface IPreCompileContext
   {
      /// <summary>The namespace of the library the context compiles; empty for an application.</summary>
      string Namespace { get; }
   }

   public partial interface ISignature6
   {
      /// <summary>The precompile ids of the signatures this one calls.</summary>
      IEnumerable<int> PrecompileCalleeIds { get; }

      bool IsCompiledLibraryObject { get; }
   }

   public partial interface IAssignmentExpression
   {
      /// <summary>The kind of assignment (:=, =>, S=, R=, REF=, =:).</summary>
      Operator KindOf { get; }
   }

   public partial interface IPrecompileScope5
   {
      IIdentifierInfo[] GetIdentifierInfo(string stIdentifier);
   }

   [ReleasedInterface]
   public interface IVariableExpression3 : IVariableExpression2
   {
      int PrecompileSignatureId { get; }

      int PrecompileVariableId { get; }
   }

   public partial interface ILMPreCompileService
   {
      ISignature FindSignature(Guid objectGuid, out ILMPreCompileSet precompileSet);
   }

   /// <summary>The language model manager's members the cross-reference view calls on older versions.</summary>
   public static class CrossReferenceViewLanguageModel
   {
      extension(ILanguageModelManager21 manager)
      {
         public IPreCompileContext GetPrecompileContextOfSignature(ISignature signature) =>
            ((ILanguageModelManager22)manager).GetPrecompileContextOfSignature(signature);
      }

      extension(ILanguageModelManager22 manager)
      {
         public bool IsHiddenSignature(ISignature signature, GUIHidingFlags flags) =>
            ComponentManager.Singleton.GetSystemInstance<ILMServiceProvider>().PreCompileService.IsHiddenSignature(signature, flags);
      }

      extension(ILanguageModelManager24 manager)
      {
         public IExprement FindExpressionAtSourcePosition(ISourcePosition position, WhatToFind whatToFind, out IPreCompileContext context) =>
            ((ILanguageModelManager16)manager).FindExpressionAtSourcePosition(position, whatToFind, out context);

         /// <summary>The manager as the interface version asked for.</summary>
         public T I<T>() where T : class => (T)(object)manager;
      }

      extension(IParser parser)
      {
         public ISequenceStatement ParseStatement() => ((IParser3)parser).ParseStatement();
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.LanguageModel;

   public partial interface ICrossReferenceNode
   {
      IIdentifierInfo IdentifierInfo { get; }

      int ProjectHandle { get; }

      IVariable Variable { get; }

      string Name { get; }

      /// <summary>The texts of the view's columns: name, access, type, scope type, address, object, comment.</summary>
      string NameText { get; }

      string AccessText { get; }

      string TypeText { get; }

      string ScopeTypeText { get; }

      string AddressText { get; }

      string Location { get; }

      string CommentText { get; }

      bool Visible { get; }
   }

   /// <summary>A cross reference found in the precompiled code; its messages carry their own guid.</summary>
   [ReleasedInterface]
   public interface IPrecompileCrossReferenceNode : ICrossReferenceNode
   {
      Guid MessageGuid { get; }
   }

   [ReleasedInterface]
   public interface IPreCompileUtilities13 : IPreCompileUtilities12
   {
      IEnumerable<ISignature> GetImplementedInterfaces(ISignature6 signature, ILMPreCompileSet precompileSet);
   }

   /// <summary>Which references of a signature are searched.</summary>
   [Flags]
   public enum SignatureCrossReferenceFlags
   {
      None = 0,
      IgnoreWhenRelevant = 1,
      Callees = 2,
      Overriden = 4
   }
}

namespace PELTELOR.ElreVia.Core.Components
{
   using PELTELOR.ElreVia.Core.Views;

   public static class CrossReferenceViewFrame
   {
      extension(IFrame frame)
      {
         /// <summary>Opens the view of the factory, without instance data.</summary>
         public IView OpenView(Guid factoryGuid) => frame.OpenView(factoryGuid, null);
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>A node about to expand; Cancel keeps it collapsed.</summary>
   public class TreeTableViewCancelEventArgs : CancelEventArgs
   {
      public TreeTableViewCancelEventArgs(TreeTableViewNode node)
      {
         Node = node;
      }

      public TreeTableViewNode Node { get; }
   }

   public delegate void TreeTableViewCancelEventHandler(object sender, TreeTableViewCancelEventArgs e);

   public partial class TreeTableView
   {
      public event TreeTableViewCancelEventHandler BeforeExpand;

      /// <summary>Asks the BeforeExpand handlers; false where one cancelled.</summary>
      internal bool OnBeforeExpand(TreeTableViewNode node)
      {
         var e = new TreeTableViewCancelEventArgs(node);
         BeforeExpand?.Invoke(this, e);
         return !e.Cancel;
      }
   }

   public partial class TreeTableViewNode
   {
      /// <summary>The row shown above this node, or null for the first one.</summary>
      public TreeTableViewNode PrevVisibleNode
      {
         get { return PrevNode; }
      }
   }
}
