// Stand-in for the revision control add-in's selection verification hook contracts (a host add-in, not rebuilt): the
// add-in hands a hook the nodes of the project's virtual tree the user or other hooks want to select or deselect for an
// action, and the hook asks for more nodes to go along (the visual object's VersionControlCustomization). Only the
// members the hooks call.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RevisionControlHooks
{
   public enum RcsSelectionVerificationAction
   {
      CheckIn,
      Commit,
      Revert,
      Rollback,
      Update,
      UpdateCallback,
   }

   /// <summary>A node of the project's virtual tree as the revision control sees it.</summary>
   [ReleasedInterface]
   public interface IRcsVirtualProjectNode
   {
      IRcsVirtualProjectNode ParentNode { get; }
      IEnumerable<IRcsVirtualProjectNode> ChildNodes { get; }
      bool IsObjectNode { get; }
      bool IsAdded { get; }
      bool HasModifiedContent { get; }
   }

   /// <summary>A node that stands for an object of the project.</summary>
   [ReleasedInterface]
   public interface IRcsVirtualObjectNode : IRcsVirtualProjectNode
   {
      int ProjectHandle { get; }
      Guid ObjectGuid { get; }
   }

   [ReleasedInterface]
   public interface IRcsVirtualProject
   {
      IRcsVirtualProjectNode RootNode { get; }
   }

   [ReleasedInterface]
   public interface IRcsSelectionVerificationArgs
   {
      RcsSelectionVerificationAction Action { get; }
      IRcsVirtualProject VirtualProject { get; }
      IEnumerable<IRcsVirtualProjectNode> UserWantsToSelect { get; }
      IEnumerable<IRcsVirtualProjectNode> HooksWantToSelect { get; }
      IEnumerable<IRcsVirtualProjectNode> UserWantsToDeSelect { get; }
      IEnumerable<IRcsVirtualProjectNode> HooksWantToDeSelect { get; }
      void RequestSelection(IRcsVirtualProjectNode necessaryNode, IRcsVirtualProjectNode causingNode, string stReason);
      void RequestDeSelection(IRcsVirtualProjectNode necessaryNode, IRcsVirtualProjectNode causingNode, string stReason);
   }

   /// <summary>A hook the revision control add-in finds by its type guid and asks for each action.</summary>
   [ReleasedInterface]
   public interface IRcsSelectionVerificationHook
   {
      void VerifySelection(IRcsSelectionVerificationArgs args);
   }
}
