/*
 * A status page control that shows an IO-Link device's event history in a list view, filled from
 * PROFINET alarms. The constructor builds a code-to-name table from the enumeration values of the
 * connector's LASTEVENT parameter. It then finds the submodule connector under the connector's
 * parent and registers a StatusPageController for it. The controller calls back through
 * IStatusPageView: DisplayAlarms rebuilds the list through EventHistoryItemConverter, while
 * ChangeDeviceState and ClearAlarms empty it. The refresh and clear buttons ask the controller to
 * load or clear alarms, and setting ConnectorEditorFrame registers the controller's watchpoints,
 * so that setter needs the controller to exist.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    public partial class EventHistoryPage :
          UserControl
        , IStatusPageAdditionalControl
        , IStatusPageView
    {
        #region members
        /// <summary>
        /// Stays null when the constructor finds no submodule connector. Both button handlers and
        /// the ConnectorEditorFrame setter call through it.
        /// </summary>
        private StatusPageController controller;
        private IConnectorEditorFrame connectorEditorFrame;
        private int connectorId = 0;
        /// <summary>
        /// Event code mapped to its enumeration entry; this table is handed to the converter for
        /// every alarm.
        /// </summary>
        private Dictionary<Int32, ExtEnumerationValue<Int32>> _eventCodes = new Dictionary<Int32, ExtEnumerationValue<Int32>>();
        #endregion

        public EventHistoryPage(IDeviceObject deviceObject, IConnector connector)
        {
            InitializeComponent();

            ParameterSetAdapter parameters = new ParameterSetAdapter(connector.HostParameterSet as IParameterSet2);
            EnumerationParameter<Int32> enumerationParam = parameters.ReadEnumeration<Int32>(IOLinkConstants.LASTEVENT);

            // The table is filled in this local, which shadows the field. The field takes it over
            // only in the branch below, so without a submodule connector it keeps its empty
            // initial dictionary and rows get no name or description.
            Dictionary<Int32, ExtEnumerationValue<Int32>> _eventCodes = new Dictionary<Int32, ExtEnumerationValue<Int32>>();
            foreach (ExtEnumerationValue<Int32> enumValue in enumerationParam.EnumValues)
            {
                // Assigning by index lets a repeated value overwrite the earlier entry instead of
                // throwing.
                _eventCodes[enumValue.Value] = enumValue;
            }



            IDeviceManagerInfo iOLinkMaster = APEnvironment.DeviceMgr.GetParent(connector);
            ConfigManager configMgr = new ConfigManager();
            // EventHistoryPageFactory.GetMatch runs the same lookup and offers the page only when
            // it finds a connector.
            IConnector submoduleConnector = configMgr.GetSubmoduleChildConnector(iOLinkMaster);
            if (submoduleConnector != null)
            {
                controller = new StatusPageController(this);
                controller.Register(submoduleConnector.GetDeviceObject(), submoduleConnector);
                this._eventCodes = _eventCodes;
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                controller.LoadAlarms();
            }
            catch (Exception ex)
            {
                // A failure while loading is reported to the user as the full exception text and
                // does not leave the handler.
                APEnvironment.MessageService.Error(ex.ToString(), "Exception");
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                controller.ClearAlarms();
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.ToString(), "Exception");
            }
        }

        #region IStatusPageAdditionalControl
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return this.connectorEditorFrame;
            }
            set
            {
                this.connectorEditorFrame = value;
                // Runs on every assignment, not just the first.
                controller.RegisterWatchpoints();
            }
        }

        public int ConnectorId
        {
            get
            {
                return this.connectorId;
            }
            set
            {
                this.connectorId = value;
            }
        }

        public UserControl GetControl()
        {
            return this;
        }
        #endregion

        #region IStatusPageView

        void IStatusPageView.DisplayAlarms(List<AlarmNotification> alarms)
        {
            // BeginUpdate and EndUpdate stop the list from redrawing for each row while it is
            // rebuilt.
            eventHistory.BeginUpdate();
            eventHistory.Items.Clear();
            foreach (AlarmNotification alarm in alarms)
            {
                var item = EventHistoryItemConverter.ToListViewItem(alarm, _eventCodes);
                if (item != null)
                {
                    // Inserting at index 0 reverses the incoming order, so the last alarm in the
                    // list ends up at the top. Alarms the converter turns into null are skipped.
                    eventHistory.Items.Insert(0, item);
                }
            }
            eventHistory.EndUpdate();
        }

        void IStatusPageView.ClearAlarms()
        {
            ClearEvents();
        }

        void IStatusPageView.ChangeDeviceState(DiagController.DeviceStates deviceState, bool moduleStatesUpdated)
        {
            // A grey background marks the device as off, and every other state uses white.
            Color backcolor = deviceState == DiagController.DeviceStates.Off ? SystemColors.Control : Color.White;
            eventHistory.BackColor = backcolor;

            // Off, Configured, Aborted and OK empty the list; any other state leaves the shown
            // events in place.
            switch (deviceState)
            {
                // clear status view 
                case DiagController.DeviceStates.Off:
                case DiagController.DeviceStates.Configured:
                case DiagController.DeviceStates.Aborted:
                case DiagController.DeviceStates.OK:
                     ClearEvents();
                    break;
                default:
                    break;
            }
        }

        void IStatusPageView.DisplayDiag(DeviceStatusData data)
        {
        }

        void IStatusPageView.ShowError(string message)
        {
        }

        private void ClearEvents()
        {
            eventHistory.BeginUpdate();
            eventHistory.Items.Clear();
            eventHistory.EndUpdate();
        }

        #endregion
    }
}
