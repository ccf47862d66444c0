/*
 * Builds a WinForms wizard view with three parts: a disabled list of page names docked left, a
 * page panel filling the middle, and a right-to-left button bar docked at the bottom. Button
 * clicks only forward to the controller given to Initialize, and do nothing before that. The
 * controller drives the view through the IWizard properties, SetNavigation and SetControl. The
 * view never changes page on its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Gui.Wizard
{
    /// <summary>
    /// Wizard view: the page names on the left (the current one marked), the page control in the
    /// middle, and the Start/Back/Next/Finish/Cancel buttons below, which call the controller.
    /// </summary>
    public class Wizard : UserControl, IWizard
    {
        /// <summary>
        /// Disabled in the constructor, so the user cannot pick a page here; only NavigationIndex
        /// changes the marked entry.
        /// </summary>
        private readonly ListBox navigationList = new ListBox();
        private readonly Panel pagePanel = new Panel();
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
        private readonly Button startButton = new Button();
        private readonly Button backButton = new Button();
        private readonly Button nextButton = new Button();
        private readonly Button finishButton = new Button();
        private readonly Button cancelButton = new Button();
        private IWizardController controller;
        /// <summary>
        /// The index the controller last set. It can lie outside the list, and the getter returns
        /// it rather than the list selection.
        /// </summary>
        private int navigationIndex;

        public Wizard()
        {
            navigationList.Dock = DockStyle.Left;
            navigationList.Width = 160;
            navigationList.SelectionMode = SelectionMode.One;
            navigationList.Enabled = false;
            pagePanel.Dock = DockStyle.Fill;
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            buttonPanel.Height = 36;
            // The bar flows right to left, so the first button added is rightmost: on screen the
            // order is Start, Back, Next, Finish, Cancel.
            AddButton(cancelButton, "Cancel", (s, e) => controller?.Cancel());
            AddButton(finishButton, "Finish", (s, e) => controller?.Finish());
            AddButton(nextButton, "Next >", (s, e) => controller?.Next());
            AddButton(backButton, "< Back", (s, e) => controller?.Back());
            AddButton(startButton, "Start", (s, e) => controller?.GotoStart());
            // The bottom bar is added last, so it is docked first and spans the full width. The
            // left list then takes the height above it, and the page panel fills what remains.
            Controls.Add(pagePanel);
            Controls.Add(navigationList);
            Controls.Add(buttonPanel);
            Size = new Size(760, 480);
        }

        public int NavigationIndex
        {
            get
            {
                return navigationIndex;
            }

            set
            {
                // Stored even when out of range, e.g. 3 with three items; the list selection is
                // then left unchanged.
                navigationIndex = value;
                if (value >= 0 && value < navigationList.Items.Count)
                {
                    navigationList.SelectedIndex = value;
                }
            }
        }

        public bool BackEnabled { get => backButton.Enabled; set => backButton.Enabled = value; }

        public bool NextEnabled { get => nextButton.Enabled; set => nextButton.Enabled = value; }

        public bool CancelEnabled { get => cancelButton.Enabled; set => cancelButton.Enabled = value; }

        public bool FinishEnabled { get => finishButton.Enabled; set => finishButton.Enabled = value; }

        public bool FinishVisible { get => finishButton.Visible; set => finishButton.Visible = value; }

        public bool StartEnabled { get => startButton.Enabled; set => startButton.Enabled = value; }

        public bool StartVisible { get => startButton.Visible; set => startButton.Visible = value; }

        /// <summary>The page names, in order.</summary>
        public IList<string> Navigation
        {
            get
            {
                // Returns a new copy on each call, so changing it does not touch the list; the
                // cast holds because SetNavigation adds only strings.
                var names = new List<string>();
                foreach (object item in navigationList.Items)
                {
                    names.Add((string)item);
                }

                return names;
            }
        }

        /// <summary>The control of the page shown.</summary>
        public Control CurrentControl => pagePanel.Controls.Count > 0 ? pagePanel.Controls[0] : null;

        public void Initialize(IWizardController wizardController)
        {
            controller = wizardController;
        }

        public void SetNavigation(IEnumerable<string> navigation, int index)
        {
            // Items are replaced before the index is set, because NavigationIndex only selects an
            // entry that already exists.
            navigationList.Items.Clear();
            foreach (string text in navigation)
            {
                navigationList.Items.Add(text);
            }

            NavigationIndex = index;
        }

        public void SetControl(Control control)
        {
            // The panel holds at most one control, which CurrentControl relies on. Clear removes
            // the old page control without disposing it, so a page can be shown again; a null
            // control leaves the page area empty.
            pagePanel.Controls.Clear();
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                pagePanel.Controls.Add(control);
            }
        }

        private void AddButton(Button button, string text, EventHandler click)
        {
            button.Text = text;
            button.Width = 90;
            button.Click += click;
            buttonPanel.Controls.Add(button);
        }
    }
}
