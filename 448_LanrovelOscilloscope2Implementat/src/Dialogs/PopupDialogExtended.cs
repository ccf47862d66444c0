#region

using System;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

#endregion

namespace Lanrovel.Oscilloscope2.Implementations.View.Dialogs
{
    public partial class PopupDialogExtended : Form, IViewContainerPopupDialogExtended
    {
        /// <summary>
        /// The window shows the icon of the running executable.
        /// </summary>
        public PopupDialogExtended(IToolBase toolBase)
        {           
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            ToolBase = toolBase;
            IsCommitted = false;
        }
        private IToolBase ToolBase { get; set; }

        #region IViewContainerPopupDialogExtended Members

        private IPopupDialogExtendedView _view;
        private bool _isResizable;

        #region IPopupDialog Members

        /// <summary>
        /// Dismisses, cancels and closes the dialog.
        /// <para />
        /// (implicit assigns committed state='false')
        /// </summary>
        public void Dismiss()
        {
            IsCommitted = false;
            Close();
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether this instance is committed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is committed; otherwise, <c>false</c>.
        /// </value>
        public bool IsCommitted { get; set; }

        #region IViewContainerPopupDialogExtended Members

        /// <summary>
        /// View to containerize.
        /// </summary>
        public IPopupDialogExtendedView View
        {
            get { return _view; }
            set
            {
                if (value == _view)
                    // ignore instantly assigned value
                    return;

                if (value == null)
                    return;

                var control = value as Control;
                if (control == null)
                    return;

                // Form and panel both become the view size plus 16 wide and 36 high. Example: a
                // 400×300 view gives 416×336.
                var size = new Size(control.Width + 16,
                                         control.Height + 36);
                Size = size;
                viewPanel.Size = size;

                // Anchored on all four sides so the view follows size changes of the panel.
                control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                if (viewPanel.Controls.Contains(_view as Control))
                    viewPanel.Controls.Remove(_view as Control);

                // Same margins on the view's minimum size; a view with no minimum gives 16×36.
                MinimumSize = new Size(control.MinimumSize.Width + 16, control.MinimumSize.Height + 36);

                viewPanel.Controls.Add(control);

                _view = value;
                _view.ParentDialog = this;
                // Initialize runs after ParentDialog is set. Title is read after Initialize, so a
                // title set there is shown.
                _view.Initialize();

                Text = _view.Title;
            }
        }

        /// <summary>
        /// Shows popup dialog as flow control process.
        /// </summary>
        public void ShowPopupDialog()
        {
            ShowDialog(ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().FrameApplicationWindow as IWin32Window);
        }

        /// <summary>
        /// Title (caption of dialog window).
        /// </summary>
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// Commits this dialog.
        /// <para />
        /// (implicit assigns committed state='true')
        /// </summary>
        public void Commit()
        {
            // Unlike PopupDialog, there is no enabled check; it always commits and closes.
            IsCommitted = true;
            Close();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is resizable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is resizable; otherwise, <c>false</c>.
        /// </value>
        public bool IsResizable
        {
            get
            {                
                return _isResizable;
            }
            set
            {
                // Only the border style changes; the size grip stays hidden and maximize stays off
                // from the designer.
                if (value)
                {
                    FormBorderStyle = FormBorderStyle.Sizable;
                }
                else
                {
                    FormBorderStyle = FormBorderStyle.FixedDialog;
                }
                _isResizable = value;
            }
        }

        /// <summary>
        /// Switches off the control box right to title.
        /// </summary>
        /// <value>
        ///   <c>true</c> if x should be hidden; otherwise, <c>false</c>.
        /// </value>
        public bool HideXbutton
        {
            // Write-only. Hides the whole control box, not just the close button.
            set { ControlBox = !value; }
        }
        #endregion

        #endregion

        #region Event-Handling
        private void PopupDialogExtended_FormClosing(object sender, FormClosingEventArgs e)
        {
           if (View != null)
            {
                // Runs on every close: Commit, Dismiss or the window's own close.
                View.OnClose();
            }
        }

        private void PopupDialogExtended_Shown(object sender, EventArgs e)
        {
            if (View != null)
            {
                // Runs once, when the form is first displayed.
                View.OnShow();
            }
        }
        #endregion
    }
}
