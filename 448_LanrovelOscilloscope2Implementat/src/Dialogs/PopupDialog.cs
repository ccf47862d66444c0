#region

using System;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

#endregion

namespace Lanrovel.Oscilloscope2.Implementations.View.Dialogs
{
    /// <summary>
    /// Provides a popup dialog.
    /// </summary>
    public sealed partial class PopupDialog : Form, IViewContainerPopupDialog
    {
        #region Fields

        private IPopupDialogView _view;
        /// <summary>
        /// Read after InitializeComponent, so it holds the resource-applied position of OK,
        /// restored when Cancel is shown again.
        /// </summary>
        private readonly int _okButtonLeft;

        #endregion

        public PopupDialog(IToolBase toolBase)
        {
            ToolBase = toolBase;
            InitializeComponent();
            _okButtonLeft = OkButton.Left;
            IsCommitted = false;
        }

        private IToolBase ToolBase { get; set; }

        #region IViewContainerPopupDialog Members
        /// <summary>
        /// Title (caption of dialog window).
        /// </summary>
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// View to containerize.
        /// </summary>
        public IPopupDialogView View
        {
            get { return _view; }
            set
            {
                // Reassigning the same view does no resize or re-parenting. A null or non-Control
                // value is ignored and the previous view stays.
                if (value == _view) // ignore instantly assigned value
                    return;

                if (value == null)
                    return;

                var control = value as Control;
                if (control == null)
                    return;

                // The form grows or shrinks by the gap between panel and view, so the panel ends
                // up the view's size. Example: panel 300 wide, view 400 gives a delta of -100, and
                // Width rises by 100.
                var changeDeltaWidth = ViewPanel.Width - value.Width;
                var changeDeltaHeight = ViewPanel.Height - value.Height;

                Width -= changeDeltaWidth;
                Height -= changeDeltaHeight;

                // Only the previous view is removed. With no previous view, Contains gets null and
                // nothing is removed.
                if (ViewPanel.Controls.Contains(_view as Control))
                    ViewPanel.Controls.Remove(_view as Control);
                
                ViewPanel.Controls.Add(control);
                control.Dock = DockStyle.Fill;
                _view = value;
                // The view gets a back reference to this dialog after it is placed in the panel.
                _view.ParentDialog = this;

                // Set from the view on every assignment, which overrides an earlier IsReloadable
                // value.
                ReloadButton.Visible = _view.IsReloadable;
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
        /// Determines whether [is commit allowed].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is commit allowed]; otherwise, <c>false</c>.
        /// </value>
        public bool IsCommitAllowed
        {
            get { return OkButton.Enabled; }
            set { OkButton.Enabled = value; }
        }

        /// <summary>
        /// Determines whether this dialog is cancelable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this dialog is cancelable; otherwise, <c>false</c>.
        /// </value>
        public bool IsCancelable
        {
            get { return CancelationButton.Visible; }
            set
            {
                CancelationButton.Visible = value;
                // With Cancel hidden, OK takes Cancel's place. Showing Cancel again moves OK back
                // to its designer position.
                OkButton.Left = value ? _okButtonLeft : CancelationButton.Left;
            }
        }

        /// <summary>
        /// Determines whether this dialog is reloadable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this dialog is reloadable; otherwise, <c>false</c>.
        /// </value>
        public bool IsReloadable
        {
            get { return ReloadButton.Visible; }
            set { ReloadButton.Visible = value; }
        }


        /// <summary>
        /// Determines whether this dialog is OK  and cancel button visible .
        /// </summary>
        /// <value>
        /// <c>true</c> if button is visble; otherwise, <c>false</c>.
        /// </value>
        public bool IsControlButtonGroupVisible
        {
            get { return ButtonPanel.Visible; }
            set { ButtonPanel.Visible = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this dialog is committed.
        /// </summary>
        /// <value>
        /// True, if this dialog is committed; otherwise, false.
        /// </value>
        public bool IsCommitted { get; private set; }

        /// <summary>
        /// Commits this dialog.
        /// <para />
        /// (implicit assigns committed state='true')
        /// </summary>
        public void Commit()
        {
            // Does nothing while OK is disabled, also when called from code, so the dialog stays
            // open and IsCommitted stays false.
            if (!IsCommitAllowed)
                return;

            IsCommitted = true;
            Close();
        }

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

        #region Event-Handling

        /// <summary>
        /// Handles the Click event of the OkButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OkButton_Click(object sender, EventArgs e)
        {
            Commit();
        }

        /// <summary>
        /// Handles the Click event of the CancelButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        private void ReloadButton_Click(object sender, EventArgs e)
        {
            if (_view == null)
                return;

            // The button stays greyed for the duration of the reload.
            ReloadButton.Enabled = false;

            if (_view.IsReloadable)
                _view.Reload();

            ReloadButton.Enabled = true;
        }

        #endregion

        #region Window Behavior

        /// <summary>
        /// Determines size of Popup dialog.
        /// </summary>
        /// <param name="width">The width to define.</param>
        /// <param name="height">The height to define.</param>
        public void SetDimensions(int width, int height)
        {
            // Minimum sizes depend on the view type. They and the sizable border are set before
            // the platform check, so they apply on every platform.
            if (View != null && View is ISignalSourceSelectionView)
                MinimumSize = new Size(775, 570);

            if (View != null && View is ITriggerSelectionView)
                MinimumSize = new Size(345, 305);

            FormBorderStyle = FormBorderStyle.Sizable;

            // For these two platform names the given size and column widths are not applied; the
            // form keeps its current size.
            if (ToolBase.TargetPlatformName == "D8400" || ToolBase.TargetPlatformName == "D9400")
                return;

            // A zero or negative value in either dimension keeps the current size.
            if (width > 0 && height > 0)
            {
                Width = width;
                Height = height;
            }

            // Column widths are set after the new size is applied.
            if (View != null && View is ISignalSourceSelectionView)
                (View as ISignalSourceSelectionView).SetColumnWidth();
        }

        private void PopupDialog_FormClosing(object sender, FormClosingEventArgs e)
        {        
            // Sizes are saved on every close, committed or not. They are saved only for the two
            // view types and not for the two platform names that SetDimensions skips.
            if (View != null && ToolBase.TargetPlatformName != "D8400" && ToolBase.TargetPlatformName != "D9400")
            {
                if (View is ISignalSourceSelectionView)
                {
                    DialogSettings.SignalSourceDialogWidth = Width;
                    DialogSettings.SignalSourceDialogHeight = Height;
                }
                else if (View is ITriggerSelectionView)
                {
                    DialogSettings.TriggerDialogWidth = Width;
                    DialogSettings.TriggerDialogHeight = Height;
                }
            }

            // The view is closed after its size is saved, whatever the close reason.
            if (View != null)
                View.Close();
        }
        #endregion

        private void PopupDialog_Shown(object sender, EventArgs e)
        {
            // Runs once, when the form is first displayed.
            if (_view != null)
                _view.SetDefaultFocus();
        }

        private void PopupDialog_Resize(object sender, EventArgs e)
        {
            if (View != null && View is ISignalSourceSelectionView)
                (View as ISignalSourceSelectionView).HandleResize();
        }
    } // class
} // namespace
