using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// The identification page of a controller or of a controller that is itself an IO device: its station name and
    /// its address setting (IPParameterControl), kept in an identification model (MasterModel, DeviceModel) that an
    /// UpdateHandler loads from the connector and writes back. Written from the connector editors that show it.
    /// </summary>
    public abstract class IdentificationPage : UserControl, IEditorPage
    {
        private readonly Label stationNameLabel = new Label();
        private readonly TextBox stationNameTextBox = new TextBox();
        private readonly IPParameterControl ipParameterControl = new IPParameterControl();
        private IdentificationModel model;
        private UpdateHandler updateHandler;
        private bool updateGui;

        protected IdentificationPage()
        {
            stationNameLabel.Text = "Station name";
            stationNameLabel.AutoSize = true;
            stationNameLabel.Location = new Point(8, 11);
            stationNameTextBox.Location = new Point(120, 8);
            stationNameTextBox.Width = 220;
            stationNameTextBox.TextChanged += StationNameTextBox_TextChanged;
            ipParameterControl.Location = new Point(4, 36);
            Controls.Add(stationNameLabel);
            Controls.Add(stationNameTextBox);
            Controls.Add(ipParameterControl);
        }

        public Control Control { get { return this; } }

        public Icon Icon { get { return null; } }

        public abstract string PageName { get; }

        public abstract string PageIdentifier { get; }

        internal abstract IdentificationModel CreateModel();

        internal void register(IConnectorEditor editor)
        {
            model = CreateModel();
            ipParameterControl.Init(model);
            updateHandler = new UpdateHandler(editor, model);
            model.PropertyChanged += delegate { DisplayModelValues(); };
        }

        internal void unregister(IConnectorEditor editor)
        {
            if (updateHandler != null)
                updateHandler.Dispose();
        }

        public void Reload()
        {
            updateHandler.Reload();
            DisplayModelValues();
        }

        public void Save(bool bCommit)
        {
            updateHandler.Save(bCommit);
        }

        /// <summary>Focuses the field of that validation position; false where it is none of this page's.</summary>
        internal bool TrySelect(long lPosition, int nLength)
        {
            if ((ValidationPos)lPosition == ValidationPos.StationName)
            {
                stationNameTextBox.Focus();
                return true;
            }
            return ipParameterControl.TrySelect(lPosition, nLength);
        }

        private void DisplayModelValues()
        {
            updateGui = true;
            stationNameTextBox.Text = FormatUtil.DecodeStationname(model.StationName);
            ipParameterControl.DisplayModelValues();
            updateGui = false;
        }

        private void StationNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!updateGui && model != null)
                model.StationName = FormatUtil.EncodeStationname(stationNameTextBox.Text);
        }
    }

    /// <summary>The controller's identification page (PNIOMasterConnectorEditor).</summary>
    public class ControllerConfigControl : IdentificationPage
    {
        public override string PageName { get { return Strings.PNIOIdentificationPage_Name; } }

        public override string PageIdentifier { get { return "PNIOMasterIdentification"; } }

        internal override IdentificationModel CreateModel() { return new MasterModel(); }
    }

    /// <summary>The identification page of a controller that is itself an IO device (PNIODeviceConnectorEditor).</summary>
    public class DeviceConfigControl : IdentificationPage
    {
        public override string PageName { get { return Strings.PNIODevicePage_Name; } }

        public override string PageIdentifier { get { return "PNIODeviceIdentification"; } }

        internal override IdentificationModel CreateModel() { return new DeviceModel(); }
    }
}
