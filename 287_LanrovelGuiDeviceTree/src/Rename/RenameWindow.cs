/*
 * A dialog with a text box prefilled with the current name and an OK button that sets DialogResult
 * to true; NewName returns the box's text whether or not it changed.
 */
using System.Windows;
using System.Windows.Controls;
using Texts = Lanrovel.Gui.DeviceTree.Properties.Resources;

namespace Lanrovel.Gui.DeviceTree.Rename
{
    /// <summary>
    /// Asks for the new name of a project element; OK closes it with a true DialogResult.
    /// </summary>
    public class RenameWindow : Window
    {
        private readonly TextBox textBox;

        public RenameWindow(string name)
        {
            this.Title = Texts.Rename;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.textBox = new TextBox { Text = name, MinWidth = 250 };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0) };
            ok.Click += (sender, e) => this.DialogResult = true;
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(this.textBox);
            panel.Children.Add(ok);
            this.Content = panel;
            // Focusing the box and selecting all of its text once loaded lets typing replace the
            // old name at once.
            this.Loaded += (sender, e) => { this.textBox.Focus(); this.textBox.SelectAll(); };
        }

        /// <summary>
        /// Returned exactly as typed; the caller trims it.
        /// </summary>
        public string NewName => this.textBox.Text;
    }
}
