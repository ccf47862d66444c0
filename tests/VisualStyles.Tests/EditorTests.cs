using System.Windows.Forms;
using PELTELOR.VisualStylesEditor;
using Xunit;

namespace VisualStyles.Tests
{
   public class EditorTests
   {
      static EditorTests()
      {
         VisualStylesTests.UsePlugInsBesideTests();
      }

      [Fact]
      public void TheEditorsMainFormStartsWithItsCommands()
      {
         using (var form = new MainForm())
         {
            form.Show();
            Application.DoEvents();
            Assert.Equal("Visual Styles Editor", form.Text);
            Assert.NotEmpty(form.MenuBar.Items);
         }
      }
   }
}
