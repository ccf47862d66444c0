/*
 * Exercises the two search boxes through the TextBox each one wraps: typed or assigned text
 * becomes SearchText, while an empty search shows the DefaultText hint in the inner box but
 * reports an empty SearchText.
 */
using System.Linq;
using System.Windows.Forms;
using Lanrovel.GuiToolbox.EditControls.Search;
using Xunit;

namespace DeviceFunctions.Tests
{
    public class SearchTextBoxTests
    {
        [Fact]
        public void FocusedBoxReportsTypedTextAndClearShowsTheHintAgain()
        {
            using (var form = new Form())
            {
                var box = new SearchTextBox { DefaultText = "Search" };
                form.Controls.Add(box);
                // The button gives focus somewhere to go, so the search box can lose focus before
                // Clear.
                form.Controls.Add(new Button());
                form.Show();
                string searched = null;
                box.SearchTextChanged += (s, e) => searched = box.SearchText;
                var textBox = box.Controls.OfType<TextBox>().Single();
                Assert.Equal(string.Empty, box.SearchText);

                textBox.Focus();
                // DoEvents lets the focus messages be handled before the text is typed.
                Application.DoEvents();
                textBox.Text = "C00";

                // The handler has already run by the time the Text setter returns.
                Assert.Equal("C00", searched);
                form.Controls.OfType<Button>().Single().Focus();
                Application.DoEvents();
                box.Clear();
                Assert.Equal(string.Empty, box.SearchText);
                Assert.Equal("Search", textBox.Text);
            }
        }

        [Fact]
        public void DialogBoxTakesASearchTextAndAnEmptyOneBringsBackTheHint()
        {
            using (var box = new SearchDialogTextBox { DefaultText = "Search" })
            {
                var textBox = box.Controls.OfType<TextBox>().Single();

                box.SearchText = "C00";
                Assert.Equal("C00", box.SearchText);

                box.SearchText = string.Empty;
                Assert.Equal(string.Empty, box.SearchText);
                Assert.Equal("Search", textBox.Text);
            }
        }
    }
}
