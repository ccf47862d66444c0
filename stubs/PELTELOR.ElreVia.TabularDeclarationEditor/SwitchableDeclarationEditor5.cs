// Stand-in for the platform's switchable declaration editor contract version 5 (namespace
// PELTELOR.ElreVia.TabularDeclarationEditor), written from the POU editor (201), which follows its caret moves.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.TabularDeclarationEditor
{
   [ReleasedInterface]
   public interface ISwitchableDeclarationEditor5 : ISwitchableDeclarationEditor3
   {
      event CaretUpdateCallback CaretUpdated;
   }
}
