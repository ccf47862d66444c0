/*
 * Serves as a base user control for parameter dialogs. A container calls Initialize to hand over
 * the device, description and container, and to bind the monitor component to the device. OnShow
 * and OnHide then start and stop that monitor. OnUpdateWriteProtectionState reads the container's
 * state and walks the whole control tree to lock or unlock the parameter controls it finds.
 * Derived dialogs can supply toolbar items, built with CreateToolStripButton.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.ParameterDialogs
{
    public class ParameterDialogBase : UserControl
    {
        /// <summary>
        /// Owns the monitor component, so disposing this container in Dispose also releases the
        /// monitor.
        /// </summary>
        private IContainer components;
        protected ParameterMonitorComponent parameterMonitorComponent;
        private LinkLabel linkLabelDummy;

        public ParameterDialogBase()
        {
            this.InitializeComponent();
            this.GotFocus += ParameterDialogBase_GotFocus;
        }

        /// <summary>
        /// Moves focus from the control itself to the dummy link label, which has TabStop set, so
        /// focus lands on a child control.
        /// </summary>
        private void ParameterDialogBase_GotFocus(object sender, System.EventArgs e)
        {
            linkLabelDummy.Focus();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected IDevice Device { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected IParameterDialogDescription Description { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected IParameterDialogContainer ParameterDialogContainer { get; set; }

        /// <summary>
        /// OnUpdateWriteProtectionState reads ParameterDialogContainer, which is set only here, so
        /// calling it before Initialize throws NullReferenceException.
        /// </summary>
        public virtual void Initialize(IDevice device, IParameterDialogDescription description,
            IParameterDialogContainer container)
        {
            this.Device = device;
            this.Description = description;
            this.ParameterDialogContainer = container;

            this.parameterMonitorComponent.Initialize(device);
        }

        public virtual void OnShow()
        {
            this.parameterMonitorComponent.Start();
        }

        public virtual void OnHide()
        {
            this.parameterMonitorComponent.Stop();
        }

        /// <summary>
        /// Starting from this as the root makes the recursive walk cover every nested child
        /// control.
        /// </summary>
        public virtual void OnUpdateWriteProtectionState()
        {
            this.SetWriteProtection(this, this.ParameterDialogContainer.WriteProtectionState);
        }

        /// <summary>
        /// The base returns null rather than an empty sequence, so callers must treat null as
        /// meaning no items.
        /// </summary>
        public virtual IEnumerable<ToolStripItem> ToolStripItems => null;

        /// <summary>
        /// Builds an image-only 32x32 button. The text is reused as name, label and tooltip, and
        /// magenta pixels in the image render as transparent.
        /// </summary>
        protected static ToolStripButton CreateToolStripButton(string text, Image image32X32,
            System.EventHandler clickHandler)
        {
            ToolStripButton toolStripButton = new ToolStripButton
            {
                DisplayStyle = ToolStripItemDisplayStyle.Image,
                Image = image32X32,
                ImageTransparentColor = Color.Magenta,
                Name = text,
                Size = new Size(32, 32),
                Text = text,
                ToolTipText = text
            };
            toolStripButton.Click += clickHandler;
            return toolStripButton;
        }

        /// <summary>
        /// Works depth-first: each control is tested against four control types, then its children
        /// are visited. A null control ends that branch.
        /// </summary>
        private void SetWriteProtection(Control control, WriteProtectionState writeProtectionState)
        {
            if (control == null)
            {
                return;
            }

            var parameterControl = control as ParameterControl;
            if (parameterControl != null)
            {
                // Only Unprotected unlocks (false). Every other state value passes true and locks
                // the control.
                if (writeProtectionState == WriteProtectionState.Unprotected)
                {
                    parameterControl.SetWriteProtection(false);
                }
                else
                {
                    parameterControl.SetWriteProtection(true);
                }
            }

            var invertBitControl = control as InvertBitControl;
            if (invertBitControl != null)
            {
                if (writeProtectionState == WriteProtectionState.Unprotected)
                {
                    invertBitControl.SetWriteProtection(false);
                }
                else
                {
                    invertBitControl.SetWriteProtection(true);
                }
            }

            var bitCheckboxControl = control as BitCheckboxControl;
            if (bitCheckboxControl != null)
            {
                if (writeProtectionState == WriteProtectionState.Unprotected)
                {
                    bitCheckboxControl.SetWriteProtection(false);
                }
                else
                {
                    bitCheckboxControl.SetWriteProtection(true);
                }
            }

            var checkboxParameterControl = control as CheckboxParameterControl;
            if (checkboxParameterControl != null)
            {
                if (writeProtectionState == WriteProtectionState.Unprotected)
                {
                    checkboxParameterControl.SetWriteProtection(false);
                }
                else
                {
                    checkboxParameterControl.SetWriteProtection(true);
                }
            }


            // The Controls collection enumerates as object, so each child is cast back to Control
            // before recursing.
            foreach (var ctrl in control.Controls)
            {
                this.SetWriteProtection(ctrl as Control, writeProtectionState);
            }
        }

        #region Component Designer generierter Code

        /// <summary>
        /// Releases the designer components only when disposing explicitly and they exist, and
        /// drops the Device reference in the same case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                if (this.Device != null)
                {
                    this.Device = null;
                }

                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The monitor is created inside the components container so that Dispose frees it. The
        /// dummy label is added to Controls so it can receive the redirected focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterDialogBase));
            this.parameterMonitorComponent =
                new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.linkLabelDummy = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // linkLabelDummy
            // 
            resources.ApplyResources(this.linkLabelDummy, "linkLabelDummy");
            this.linkLabelDummy.Name = "linkLabelDummy";
            this.linkLabelDummy.TabStop = true;

            this.Controls.Add(this.linkLabelDummy);
            // 
            // ParameterDialogBase
            // 
            this.Name = "ParameterDialogBase";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
        #endregion
    }
}
