/*
 * Provides two editor pages for LES devices and a layout debug helper. SoftPlcParameterTabPageCtrl
 * finds its controller through the editor's connector host, then asks LES_Adapter for that
 * controller's device tool controls. It shows the control at the position of its own soft PLC
 * parameter device in the controller's list, and a centered label stays visible while no control
 * is shown. Every show first removes the previous control, which is hidden, taken out of the page
 * and released to its add-in. MissingDeviceDescritionCtrl is a page with a single text, and
 * ControlBorderVisibilityHelper draws a red frame around each control of a tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
    /// <summary>
    /// The tab page of a soft PLC parameter node under a controller: it shows the controller's
    /// device tool control at the node's place among the controller's soft PLC parameter devices.
    /// </summary>
    public class SoftPlcParameterTabPageCtrl : UserControl, IEditorPage, ILesEditorPage
    {
        private readonly IConnectorEditor editor;
        /// <summary>
        /// Only the guid is kept. The device's position is looked up on each show, so it follows
        /// changes to the controller's list.
        /// </summary>
        private readonly Guid softPlcParameterDeviceGuid;
        private readonly Label labelNoDialog = new Label();
        /// <summary>
        /// Null while no control is shown. RemoveAddInControl returns at once in that case, so
        /// calling it twice is harmless.
        /// </summary>
        private IAddInControl addInControl;

        public SoftPlcParameterTabPageCtrl(IConnectorEditor editor, IDeviceObject softPlcParameterDevice)
        {
            this.editor = editor;
            softPlcParameterDeviceGuid = softPlcParameterDevice.MetaObject.ObjectGuid;
            labelNoDialog.Dock = DockStyle.Fill;
            labelNoDialog.TextAlign = ContentAlignment.MiddleCenter;
            labelNoDialog.Text = Resources.TabPageMissingDevDesc;
            Controls.Add(labelNoDialog);
        }

        public string PageName => Resources.SoftPlcTabPageTitelSettings;

        public Icon Icon => null;

        public Control Control => this;

        internal IAddInControl AddInControl => addInControl;

        /// <summary>The controller whose soft PLC parameters the page shows.</summary>
        private LesControllerDevice GetController()
        {
            IConnector connector = editor.ConnectorEditorFrame?.GetConnector(editor.ConnectorId, false);
            // Without a frame or a connector the host is null, and GetController returns null,
            // leaving the page on its label.
            IDeviceObject host = connector == null ? null : ((IConnector5)connector).GetHost();
            // The LES device is kept only if it is a controller. Any other LES device type gives
            // null.
            return host == null ? null : APEnvironment.LanrovelLesAdapter.GetLesDevice(host.MetaObject.ObjectGuid) as LesControllerDevice;
        }

        public void ConnectorEditorFrameAssigned()
        {
            LesControllerDevice controller = GetController();
            if (controller == null)
                return;
            LES_Adapter.Instance.OpenDeviceWithDeviceModules(controller.DeviceObjectGuid);
            ShowControl(controller, controller.Device);
        }

        /// <summary>Drops the control shown for the device before the device changes.</summary>
        public void SetOffline(Guid guidDevice)
        {
            // The guid is not used. The page holds at most one control, and it is dropped
            // whichever device goes offline.
            RemoveAddInControl();
        }

        /// <summary>Shows the control of the changed device.</summary>
        public void ReplaceControl(LesDeviceChangedEventArgs e)
        {
            LesControllerDevice controller = GetController();
            if (controller != null)
                ShowControl(controller, e.NewDevice ?? controller.Device);
        }

        private void ShowControl(LesControllerDevice controller, object device)
        {
            RemoveAddInControl();
            // Gives -1 when this page's device is no longer in the list. The same position selects
            // the description, so the page of the second device gets descriptions[1].
            int index = controller.SoftPlcParameterDevices.FindIndex(softPlcDevice => softPlcDevice.DeviceObjectGuid == softPlcParameterDeviceGuid);
            // The descriptions are created before the checks below, so they are built even when
            // nothing ends up shown.
            List<IAddInControlDescription> descriptions = LES_Adapter.Instance.CreateDeviceToolControls(controller, device);
            // A null device, a missing entry, or too few descriptions all keep the label. For
            // example, index 2 with only two descriptions shows nothing.
            if (device == null || index < 0 || index >= descriptions.Count)
                return;
            addInControl = descriptions[index].AddIn.GetControl(descriptions[index], device);
            // If the add-in gives no control, nothing is added and the label stays visible.
            if (addInControl?.AddInControl == null)
                return;
            addInControl.AddInControl.Dock = DockStyle.Fill;
            labelNoDialog.Visible = false;
            Controls.Add(addInControl.AddInControl);
            // OnShowAddInControl is called only after the control is in the page, mirroring
            // RemoveAddInControl, which hides before removing.
            addInControl.OnShowAddInControl();
        }

        public void RemoveAddInControl()
        {
            if (addInControl == null)
                return;
            addInControl.OnHideAddInControl();
            Controls.Remove(addInControl.AddInControl);
            // The control is handed back to the add-in named by its description. Without a
            // description it is only removed from the page.
            addInControl.AddInControlDescription?.AddIn.ReleaseAddInControl(addInControl);
            addInControl = null;
            labelNoDialog.Visible = true;
        }

        public void ConnectorEditorFrameReleased()
        {
            RemoveAddInControl();
        }

        /// <summary>
        /// Reload and Save are left empty because the page keeps no state of its own to reload or
        /// commit.
        /// </summary>
        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }
    }

    /// <summary>
    /// The only page of an LES device whose device description is not found: it says so.
    /// </summary>
    public class MissingDeviceDescritionCtrl : UserControl, IEditorPage
    {
        private readonly Label label = new Label();

        /// <summary>
        /// The device is not used, and every device gets the same text.
        /// </summary>
        public MissingDeviceDescritionCtrl(LesDevice lesDevice)
        {
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = Resources.MissingDeviceDescription;
            Controls.Add(label);
        }

        public string PageName => Resources.TabPageMissingDevDesc;

        public Icon Icon => null;

        public Control Control => this;

        internal string InfoText => label.Text;
    }

    /// <summary>
    /// With the command line switch "displayborders": every control of a page gets a frame, so
    /// the layout of the LES dialogs can be seen.
    /// </summary>
    internal class ControlBorderVisibilityHelper
    {
        internal static ControlBorderVisibilityHelper Instance { get; } = new ControlBorderVisibilityHelper();

        internal void Initialize(Control control)
        {
            // Paint draws the frame, ControlAdded covers children added later, and the loop covers
            // existing ones. Calling Initialize twice on one control attaches the handlers twice.
            control.Paint += DrawBorder;
            control.ControlAdded += (sender, e) => Initialize(e.Control);
            foreach (Control child in control.Controls)
                Initialize(child);
        }

        private static void DrawBorder(object sender, PaintEventArgs e)
        {
            var control = (Control)sender;
            // Subtracting 1 keeps the frame inside the control. A 100 by 40 control gets a
            // rectangle from (0,0) to (99,39).
            e.Graphics.DrawRectangle(Pens.Red, 0, 0, control.Width - 1, control.Height - 1);
        }
    }
}
