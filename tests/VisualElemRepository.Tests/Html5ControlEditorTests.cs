using System.Linq;
using System.Windows.Forms;
using PELTELOR.Html5ControlEditor;
using Xunit;

namespace VisualElemRepository.Tests
{
   public class Html5ControlEditorTests
   {
      /// <summary>The HTML5 control editor's main form starts with its name and the menu its commands make.</summary>
      [Fact]
      public void TheHtml5ControlEditorsMainFormStartsWithItsCommands()
      {
         using (var form = new MainForm())
         {
            form.Show();
            Application.DoEvents();
            Assert.Equal("Html5ControlEditor", form.Text);
            Assert.NotEmpty(form.MenuBar.Items);
         }
      }
   }
}
