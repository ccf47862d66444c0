/*
 * Keeps a device's stored connection configuration in step with edits made in a
 * configuration-parameter control. The constructor subscribes to that control's ParameterChanged
 * event. On each change, for EtherNet/IP devices only, the device writes all of the page's
 * connections into the page's connector, the page is flagged as changed, and every top-level row
 * of the connection tree is reported as changed. Nothing happens for other device types or when no
 * connector is returned.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.CANopen;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.CmpCIPObjects;
using PELTELOR.ElreVia.Core.Framework;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class ConnectionController
    {
        #region Class
        readonly ConnectionEditorPage _editorPage;
        readonly ExtendedTreeTableView _ConnectionTree;
        #endregion Class

        #region Konstruktor
        ConnectionController()
        {
        }
        public ConnectionController(ConnectionEditorPage editorPage, ConfigParameterControl usrCtrlConfiguration, ExtendedTreeTableView ConnectionTree)
        :this()
        {
            _editorPage = editorPage;
            _ConnectionTree = ConnectionTree;
            // The subscription is never removed here, so the control keeps this controller alive
            // for as long as the control lives.
            usrCtrlConfiguration.ParameterChanged += ParameterChanged;
        }


        private void ParameterChanged(object sender, EventArgs e)
        {
            // The connector is requested with the second argument true, as the other methods here
            // do before writing to it; a null result ends the handler without saving or marking
            // anything.
            IConnector connector = _editorPage.ConnectorEditorFrame.GetConnector(_editorPage.ConnectorId, true);
            if (connector == null)
                return;
            if (_editorPage.Editor.Device.DeviceType == CipEditorType.ETHERNETIP)
            {
                (_editorPage.Editor.Device as EthernetIPDevice).SaveAllConnectionsToConfig(connector, _editorPage.Connections);

                _editorPage.Changed = true;

                // Only direct children of the model's sentinel are notified, one RaiseChanged
                // each; deeper rows get no event from this loop, and an empty tree gets none.
                for (int i = 0; i < _ConnectionTree.Model.Sentinel.ChildCount; i++)
                {
                    _ConnectionTree.Model.RaiseChanged(new TreeTableModelEventArgs(null, 0, _ConnectionTree.Model.Sentinel.GetChild(i)));
                }
            }
        }

        #endregion Konstruktor
    }
}
