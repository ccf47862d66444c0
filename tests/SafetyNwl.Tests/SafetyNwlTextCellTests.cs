/*
 * Tests the in-place edit cycle of NWLTextCell. BeginEdit starts an edit unless the cell is
 * read-only or a BeforeEdit handler cancels it, and EditText holds the typed text. EndEdit(true)
 * copies that text into Text and raises AfterEdit with the old text, while EndEdit(false) keeps
 * the old text.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.SafetyNWLEditor;
using Xunit;

namespace SafetyNwl.Tests
{
   /// <summary>The in-place edit of the safety NWL editor's text cells (an operand, a label), as the editor runs it.</summary>
   public class SafetyNwlTextCellTests
   {
      private static NWLTextCell Cell(string stText)
      {
         return new NWLTextCell { Text = stText };
      }

      [Fact]
      public void AnAcceptedEditTakesTheTypedTextAndTellsTheOldOne()
      {
         NWLTextCell cell = Cell("bStart");
         AfterEditEventArgs after = null;
         cell.AfterEdit += (sender, e) => after = e;

         Assert.True(cell.BeginEdit('x'));
         cell.EditText = "bStop";
         cell.EndEdit(true);

         Assert.Equal("bStop", cell.Text);
         Assert.False(cell.IsInEditMode);
         Assert.Equal("bStart", after.OldText);
         Assert.True(after.Accepted);
      }

      [Fact]
      public void AnEditThatIsCancelledOrNotAcceptedKeepsTheText()
      {
         NWLTextCell refused = Cell("bStart");
         refused.BeforeEdit += (sender, e) => e.Cancel = true;
         Assert.False(refused.BeginEdit());
         Assert.False(refused.IsInEditMode);

         NWLTextCell dropped = Cell("bStart");
         // The selection from 0 with length 100 is cut to the text's length, six for bStart.
         Assert.True(dropped.BeginEdit(0, 100));
         Assert.Equal(6, dropped.SelectionLength);
         dropped.EditText = "bStop";
         dropped.EndEdit(false);
         Assert.Equal("bStart", dropped.Text);

         NWLTextCell readOnly = new NWLTextCell { Text = "bStart", Editable = false };
         Assert.False(readOnly.BeginEdit());
      }
   }
}
