// The browser-command helper's contract (namespace PELTELOR.ElreVia.BrowserCommands), declared by no part: written
// from 434's GetEditorSelectionHelper that implements it and from the IEC text editor (506) that calls it. Only the
// members that 506 calls.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.BrowserCommands
{
   /// <summary>Reads the expression, instance path or type selected in the active editor.</summary>
   [ReleasedInterface]
   public interface IBrowserCommandHelper4
   {
      void GetCurrentSelection(WhatToFind expressionTypeToFind, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc);

      void GetCurrentSelection(WhatToFind expressionTypeToFind, out IExpression6 expFound, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc);

      string GetSelectedInstancePath(ISourcePosition sourcePosition, OnlineState onlineState);

      string GetSelectedType(ISourcePosition sourcePosition, OnlineState onlineState);
   }
}
