using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor;
using Xunit;

namespace VisualEditor.Tests
{
   public class TabOrderMoveToDialogTests
   {
      /// <summary>The tab order command's dialog hands the entered position to the command's batch form once it is
      /// confirmed; until then (and when cancelled) it gives -1, which the command ignores.</summary>
      [Fact]
      public void TheEnteredPositionIsHandedOnOnlyWhenConfirmed()
      {
         using (var dialog = new TabOrderMoveToDialog())
         {
            dialog.Show();
            dialog.Controls.OfType<NumericUpDown>().Single().Value = 7;
            Assert.Equal(-1, dialog.UserInput);
            ((Button)dialog.CancelButton).PerformClick();
            Assert.Equal(-1, dialog.UserInput);
            ((Button)dialog.AcceptButton).PerformClick();
            Assert.Equal(7, dialog.UserInput);
         }
      }
   }
}
