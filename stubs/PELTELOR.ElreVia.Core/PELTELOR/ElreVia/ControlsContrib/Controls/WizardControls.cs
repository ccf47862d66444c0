// Stand-in for the IDE platform's control libraries (PELTELOR.ElreVia.Controls.MessageBoxes and
// PELTELOR.ElreVia.ControlsContrib.Controls/.Forms; the platform host is not rebuilt): the message boxes and a plain
// wizard (pages, Back/Next/Finish/Cancel buttons) on WinForms. Called members only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Controls;

namespace PELTELOR.ElreVia.Controls.MessageBoxes
{
    /// <summary>The platform's message boxes.</summary>
    public static class DisplayMessage
    {
        public static DialogResult Error(string stMessage)
        {
            return MessageBox.Show(stMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult Information(string stMessage)
        {
            return MessageBox.Show(stMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult Warning(string stMessage)
        {
            return MessageBox.Show(stMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}

namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    /// <summary>One page of a wizard.</summary>
    public class WizardPage : Panel
    {
        public WizardPage() { Dock = DockStyle.Fill; }

        /// <summary>A full page hides the wizard's picture.</summary>
        public bool FullPage { get; set; }

        public bool Selected { get; set; }

        public string Title { get; set; }

        /// <summary>The line under the title; the wizard shows it in its SubTitleColor.</summary>
        public string SubTitle { get; set; }
    }

    /// <summary>The pages of a wizard.</summary>
    public class WizardPageCollection : List<WizardPage>
    {
        private readonly WizardControl _owner;

        internal WizardPageCollection(WizardControl owner) { _owner = owner; }

        public new void AddRange(IEnumerable<WizardPage> pages)
        {
            base.AddRange(pages);
            _owner.ShowSelectedPage();
        }
    }

    /// <summary>Shows the selected page above a row of Back, Next, Finish and Cancel buttons.</summary>
    public class WizardControl : Control
    {
        public enum Status { Default, Enabled, Disabled, Hidden, Yes = Enabled, No = Disabled }

        private readonly Panel _pagePanel = new Panel { Dock = DockStyle.Fill };
        private readonly Label _title = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 24 };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        internal readonly Button BackButton = new Button { Text = "< Back" };
        internal readonly Button NextButton = new Button { Text = "Next >" };
        internal readonly Button FinishButton = new Button { Text = "Finish" };
        internal readonly Button CancelButton = new Button { Text = "Cancel" };
        private int _nSelectedIndex = -1;

        public WizardControl()
        {
            WizardPages = new WizardPageCollection(this);
            _buttons.Controls.AddRange(new Control[] { CancelButton, FinishButton, NextButton, BackButton });
            Controls.Add(_pagePanel);
            Controls.Add(_title);
            Controls.Add(_buttons);
        }

        /// <summary>The title above the pages.</summary>
        public string Title { get { return _title.Text; } set { _title.Text = value; } }

        public WizardPageCollection WizardPages { get; private set; }

        public Image Picture { get; set; }

        public Color SubTitleColor { get; set; } = Color.Black;

        public int SelectedIndex
        {
            get { return _nSelectedIndex; }
            set
            {
                _nSelectedIndex = value;
                ShowSelectedPage();
            }
        }

        public Status EnableBackButton { get { return StatusOf(BackButton); } set { Apply(BackButton, value); } }
        public Status EnableNextButton { get { return StatusOf(NextButton); } set { Apply(NextButton, value); } }
        public Status EnableFinishButton { get { return StatusOf(FinishButton); } set { Apply(FinishButton, value); } }
        public Status EnableCancelButton { get { return StatusOf(CancelButton); } set { Apply(CancelButton, value); } }
        public Status EnableCloseButton { get; set; }
        public Status EnableHelpButton { get; set; }
        public Status EnableUpdateButton { get; set; }

        internal event EventHandler PageEntered;

        internal void ShowSelectedPage()
        {
            _pagePanel.Controls.Clear();
            for (int i = 0; i < WizardPages.Count; i++)
                WizardPages[i].Selected = i == _nSelectedIndex;
            if (_nSelectedIndex >= 0 && _nSelectedIndex < WizardPages.Count)
            {
                _pagePanel.Controls.Add(WizardPages[_nSelectedIndex]);
                PageEntered?.Invoke(this, EventArgs.Empty);
            }
        }

        private static Status StatusOf(Button button)
        {
            return !button.Visible ? Status.Hidden : button.Enabled ? Status.Enabled : Status.Disabled;
        }

        private static void Apply(Button button, Status status)
        {
            button.Visible = status != Status.Hidden;
            button.Enabled = status != Status.Disabled;
        }
    }

}

namespace PELTELOR.ElreVia.ControlsContrib.Forms
{
    /// <summary>A dialog holding a wizard control; derived dialogs lead through the pages.</summary>
    public class WizardDialog : Form
    {
        /// <summary>Where the wizard's title stands.</summary>
        public enum TitleModes { Left, WizardPageTitle }

        protected WizardControl wizardControl;

        public TitleModes TitleMode { get; set; }

        public WizardDialog()
        {
            wizardControl = new WizardControl { Dock = DockStyle.Fill };
            Controls.Add(wizardControl);
            wizardControl.BackButton.Click += (s, e) => Step(OnBackClick, -1);
            wizardControl.NextButton.Click += (s, e) => Step(OnNextClick, +1);
            wizardControl.FinishButton.Click += (s, e) => OnFinishClick(s, e);
            wizardControl.CancelButton.Click += (s, e) => OnCancelClick(s, e);
            wizardControl.PageEntered += (s, e) => OnWizardPageEnter(wizardControl.WizardPages[wizardControl.SelectedIndex], wizardControl);
        }

        /// <summary>Goes to the neighbouring page unless the handler cancels (it may select a page itself).</summary>
        private void Step(Action<object, CancelEventArgs> handler, int nDirection)
        {
            CancelEventArgs e = new CancelEventArgs();
            handler(this, e);
            if (!e.Cancel)
                wizardControl.SelectedIndex += nDirection;
        }

        protected virtual void OnBackClick(object sender, CancelEventArgs e) { }

        protected virtual void OnNextClick(object sender, CancelEventArgs e) { }

        protected virtual void OnFinishClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        protected virtual void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected virtual void OnWizardPageEnter(WizardPage wp, WizardControl wc) { }
    }
}
