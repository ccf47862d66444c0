// The browser-command helper's contract (namespace PELTELOR.ElreVia.BrowserCommands), declared by no part: written
// from 434's GetEditorSelectionHelper that implements it and from the IEC text editor (506) and the cross-reference
// view (404) that call it. Only the members that they call.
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
}
