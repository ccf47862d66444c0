/*
 * Checks toolbox drag and drop: the handler identifies a dragged item by the type stored in the
 * data object, and the default factory builds fresh elements with placeholder operands on each
 * call.
 */
using System.Windows.Forms;
using _3S.ELREVIA.LadderEditor.Editing.Toolbox;
using PELTELOR.ELREVIA.LadderEditor.Editing.Toolbox;
using PELTELOR.ELREVIA.LadderObject;
using Xunit;

namespace LadderEditor.Tests
{
   public class LadderToolboxTests
   {
      [Fact]
      public void ADraggedToolboxItemIsKnownByItsTypeAndDropsFreshElementsWithPlaceholderOperands()
      {
         var handler = new ToolboxHandler();
         handler.InitToolboxItems();
         var coilDrag = new DataObject();
         // The item is stored under its own Type as the data format, which is the key the handler
         // looks up.
         coilDrag.SetData(typeof(LadderCoilToolBoxItem), new LadderCoilToolBoxItem());

         Assert.Equal(ItemType.Coil, handler.ToolBoxItemFromDataObject(coilDrag));
         // Data that holds only text matches no toolbox item.
         Assert.Equal(ItemType.None, handler.ToolBoxItemFromDataObject(new DataObject("text")));

         ILadderElement[] first = DefaultToolboxElements.GetNewLadderElementForTBItem(ItemType.Coil);
         ILadderElement[] second = DefaultToolboxElements.GetNewLadderElementForTBItem(ItemType.Coil);
         Assert.Equal("???", Assert.IsType<Coil>(Assert.Single(first)).Operand.Expression);
         Assert.NotSame(first[0], second[0]);
         // A network item yields no ladder elements; a new network comes from the separate network
         // factory, and its sequence starts empty.
         Assert.Empty(DefaultToolboxElements.GetNewLadderElementForTBItem(ItemType.Network));
         Assert.Empty(Assert.Single(DefaultToolboxElements.GetNewNetworkElementFromToolbox()).Sequence.Elements);
      }
   }
}
