// The browser commands' contracts (namespace PELTELOR.ElreVia.BrowserCommands), declared by no part: written
// from 434's GetEditorSelectionHelper that implements the helper, from the views that 434 asks for their selection
// and from the IEC text editor (506) and the cross-reference view (404) that call the helper. Only the members that
// their callers use.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.BrowserCommands
{
   /// <summary>Reads the expression, instance path or type selected in the active editor.</summary>
   [ReleasedInterface]
   public interface IBrowserCommandHelper3
   {
      void GetCurrentSelection(WhatToFind expressionTypeToFind, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc);

      void GetCurrentSelection(WhatToFind expressionTypeToFind, out IExpression6 expFound, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc);

      /// <summary>The expression at the source position that a selection string ("project;object guid;position;length") names.</summary>
      void GetSelectionFromSelectionString(string selectionString, out string expression, out int projectHandle, out Guid objectGuid, out IPreCompileContext pcc);
   }

   [ReleasedInterface]
   public interface IBrowserCommandHelper4 : IBrowserCommandHelper3
   {

      string GetSelectedInstancePath(ISourcePosition sourcePosition, OnlineState onlineState);

      string GetSelectedType(ISourcePosition sourcePosition, OnlineState onlineState);
   }

   /// <summary>How complete the instance path of a selection is.</summary>
   public enum EInstancePathDescription
   {
      None,
      Full
   }

   /// <summary>A selection that a view hands to the browser commands.</summary>
   [ReleasedInterface]
   public interface ISelectionDescription
   {
      string Expression { get; set; }

      string InstancePath { get; set; }

      EInstancePathDescription InstancePathDescription { get; set; }

      Guid ObjectGuid { get; set; }

      IPreCompileContext PreCompileContext { get; set; }
   }

   /// <summary>A selection with the project that holds it.</summary>
   [ReleasedInterface]
   public interface ISelectionDescription2 : ISelectionDescription
   {
      int ProjectHandle { get; set; }
   }

   /// <summary>A view that tells the browser commands what is selected in it.</summary>
   [ReleasedInterface]
   public interface IBrowserCommandsTarget
   {
      bool GetSelectionForBrowserCommands(out string stExpression, out Guid objectGuid, out IPreCompileContext pcc);

      /// <summary>The name and object under the view's selection (the cross-reference view, 404, asks for them).</summary>
      bool GetSelectionForCrossReferenceCommand(ref string stSelection, ref Guid objectGuid);
   }

   [ReleasedInterface]
   public interface IBrowserCommandsTarget2 : IBrowserCommandsTarget
   {
      bool GetSelectionForBrowserCommands(Guid onlineApplication, out ISelectionDescription selectionDescription);
   }

   [ReleasedInterface]
   public interface IBrowserCommandsTarget3 : IBrowserCommandsTarget
   {
      bool GetSelectionForBrowserCommands(out string stExpression, out int nProjectHandle, out Guid objectGuid, out IPreCompileContext pcc);
   }
}
