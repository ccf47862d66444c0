/*
 * Shows the device's wizard pages one at a time in a filling panel, and routes every page change
 * through ShowPage. ShowPage hides the old page, stores the new index, initializes and shows the
 * new page, and then sets the label and buttons from that page's flags. Back and Next only compute
 * the neighbouring index, and Next first asks the current page through OnNext. pageIndex starts at
 * -1, so the first ShowPage call has no page to hide.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.BasicCommissioningWizard
{
    /// <summary>
    /// Written for the build: the basic commissioning wizard of a device, which leads through
    /// its pages (each an <see cref="IBasicCommissioningWizard"/>) with Back, Next and Close. No
    /// part holds a page, so the wizard opens with none and only Close is offered.
    /// </summary>
    public class BasicCommissioningWizardControl : Form
    {
        /// <summary>
        /// Pages in navigation order; pageIndex points into this list and may lie outside it.
        /// </summary>
        private readonly List<IBasicCommissioningWizard> pages = new List<IBasicCommissioningWizard>();
        private readonly Panel pagePanel = new Panel { Dock = DockStyle.Fill };
        private readonly Label navigationLabel = new Label { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button backButton = new Button { Text = "<", Dock = DockStyle.Left };
        private readonly Button nextButton = new Button { Text = ">", Dock = DockStyle.Right };
        /// <summary>
        /// DialogResult Cancel closes the modal form when the button is clicked, and being the
        /// CancelButton it also answers Esc.
        /// </summary>
        private readonly Button closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
        private int pageIndex = -1;

        public BasicCommissioningWizardControl(IDevice device)
        {
            this.Device = device;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(this.backButton);
            buttons.Controls.Add(this.nextButton);
            buttons.Controls.Add(this.closeButton);
            this.Controls.Add(this.pagePanel);
            this.Controls.Add(this.navigationLabel);
            // The Fill panel is added first, so the Top label and the Bottom button strip are
            // docked before it and the panel takes the space left between them.
            this.Controls.Add(buttons);
            this.CancelButton = this.closeButton;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(640, 480);
            // Back does not consult the page; only the page's BackEnable flag, applied in
            // ShowPage, decides whether this can be clicked.
            this.backButton.Click += (sender, e) => this.ShowPage(this.pageIndex - 1);
            this.nextButton.Click += (sender, e) =>
            {
                // OnNext is a gate: false keeps the current page. The indexing relies on Next
                // being enabled only while a page is shown, since ShowPage disables it otherwise.
                if (this.pages[this.pageIndex].OnNext())
                {
                    this.ShowPage(this.pageIndex + 1);
                }
            };
            this.ShowPage(0);
        }

        public IDevice Device { get; }

        private void ShowPage(int index)
        {
            if (this.pageIndex >= 0 && this.pageIndex < this.pages.Count)
            {
                this.pages[this.pageIndex].BeforeHide();
                this.pagePanel.Controls.Clear();
            }

            // Stored even when out of range, so the range check above skips BeforeHide for a
            // position that has no page.
            this.pageIndex = index;
            bool hasPage = index >= 0 && index < this.pages.Count;
            IBasicCommissioningWizard page = hasPage ? this.pages[index] : null;
            // If Initialize returns false, the page's control is not added, but its flags below
            // still drive the label and buttons, so the panel stays empty.
            if (page != null && page.Initialize())
            {
                page.BeforeShow();
                page.WizardControl.Dock = DockStyle.Fill;
                this.pagePanel.Controls.Add(page.WizardControl);
            }

            // With no page these defaults apply: an empty label, Back and Next disabled, Next
            // hidden and Close enabled. Stepping Next past the last page ends here.
            this.navigationLabel.Text = page?.NavigationText ?? string.Empty;
            this.backButton.Enabled = page?.BackEnable ?? false;
            this.nextButton.Enabled = page?.NextEnabled ?? false;
            this.nextButton.Visible = page?.NextVisible ?? false;
            this.closeButton.Enabled = page?.CloseEnable ?? true;
        }
    }
}
