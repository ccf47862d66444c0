/*
 * Limits a TextBox to caret movement: only arrow, Home, End, PageUp and PageDown keys pass
 * through, and every other key press is swallowed.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.CompilerIntegration;
using PELTELOR.ElreVia.Core.ProjectView;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.MessageService;

using System.Windows.Forms;

namespace PELTELOR.ElreVia.InputAssistant
{
    public class ReadonlyTextBox : System.Windows.Forms.TextBox
    {
        public ReadonlyTextBox()
        {
            KeyDown += new System.Windows.Forms.KeyEventHandler(OnKeyDown);
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only KeyCode is checked, so combinations such as Ctrl+C (KeyCode C) are suppressed
            // as well.
            if (!(
                    Keys.Left == e.KeyCode ||
                    Keys.Right == e.KeyCode ||
                    Keys.Up == e.KeyCode ||
                    Keys.Down == e.KeyCode ||
                    Keys.Home == e.KeyCode ||
                    Keys.Prior == e.KeyCode ||     // PgUp
                    Keys.Next == e.KeyCode ||   // PgDown
                    Keys.End == e.KeyCode))
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }

    }
}
