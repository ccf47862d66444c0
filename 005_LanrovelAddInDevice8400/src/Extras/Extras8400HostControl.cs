/*
 * Wraps a WPF extras control in a WinForms user control and exposes it through IAddInControl. The
 * parameterized constructor first builds the empty ElementHost layout, then places the WPF control
 * in it; command keys go through an interop helper before normal WinForms handling.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Gui.Common;

namespace Lanrovel.AddIn.Device8400.Extras
{
    public class Extras8400HostControl : UserControl, IAddInControl
    {
        #region Private Fields

        private IContainer components = null;
        private ElementHost elementHost;

        #endregion

        #region Constructors and Destructors

        public Extras8400HostControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent first, so elementHost exists before its
        /// Child is set below.
        /// </summary>
        public Extras8400HostControl(IAddInControlDescription addInControlDescription, Extras8400Control extrasControl)
            : this()
        {
            this.AddInControlDescription = addInControlDescription;
            this.elementHost.Child = extrasControl;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the WinForms host itself, not the hosted WPF control.
        /// </summary>
        public Control AddInControl => this;

        public IAddInControlDescription AddInControlDescription { get; }

        #endregion

        #region Public Methods and Operators

        public void OnShowAddInControl()
        {
            // do nothing
        }

        public void OnHideAddInControl()
        {
            // do nothing
        }

        #endregion

        #region Methods

        protected override bool ProcessCmdKey(ref Message msg, Keys keys)
        {
            // The helper takes msg by reference, so the base handler sees any change it makes.
            WpfWinFormsInteropHelper.UpdateMessageIfNecessary(ref msg, keys);

            return base.ProcessCmdKey(ref msg, keys);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The host starts with no child; the parameterized constructor assigns it afterward.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Extras8400HostControl));
            this.elementHost = new ElementHost();
            this.SuspendLayout();

            resources.ApplyResources(this.elementHost, "elementHost");
            this.elementHost.Name = "elementHost";
            this.elementHost.Child = (UIElement)null;

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.elementHost);
            this.Name = "Extras8400HostControl";

            this.ResumeLayout(false);
        }

        #endregion
    }
}
