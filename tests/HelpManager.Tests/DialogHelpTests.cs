/*
 * Checks that a dialog built on the help control base, with no help manager reachable, neither
 * handles the help key nor opens dialog help. A nested subclass exposes the protected help-request
 * hook so the test can raise it.
 */
using System.Windows.Forms;
using Lanrovel.GUI.HelpManager;
using Xunit;

namespace HelpManager.Tests
{
    public class DialogHelpTests
    {
        private class HelpDialog : BasicDialogHelpControl
        {
            public void PressHelpKey(HelpEventArgs e)
            {
                OnHelpRequested(e);
            }
        }

        [Fact]
        public void HelpKeyWithoutHelpManagerLeavesTheRequestUnhandled()
        {
            using (var dialog = new HelpDialog())
            {
                var helpEvent = new HelpEventArgs(System.Drawing.Point.Empty);
                dialog.PressHelpKey(helpEvent);

                Assert.False(helpEvent.Handled);
                Assert.False(dialog.CallDialogHelp());
            }
        }
    }
}
