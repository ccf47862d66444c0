/*
 * Connector editor for safety connectors that shows a single EtherCATSafetyParameterPage. Reload
 * creates the XML helper once and builds a new page each time, handing it this editor's frame,
 * connector id and itself. Save and Select forward to that page. Pages lists the page only while
 * the connector's host parameter set contains the FSoE address parameter.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    class FSoEConnectorEditor : EthercatBaseEditor, IBaseDeviceEditor2
    {
        EtherCATSafetyParameterPage _safetyPage;

        public override IEditorPage[] Pages
        {
            get
            {
                // The connector is looked up on every access, so the page appears or disappears as
                // the FSoE address parameter is added or removed.
                if (ConnectorEditorFrame.GetConnector(ConnectorId, false).HostParameterSet.Contains((long)ETCConstants.ETC_FSOE_ADDRESS))
                    return new IEditorPage[] { _safetyPage };
                else
                    return new IEditorPage[] { };
            }
        }
        public override void Reload()
        {
            try
            {
                // The XML helper is kept across reloads, while the safety page is replaced on each
                // reload.
                if (XmlHelper == null)
                    XmlHelper = new XMLFileHelper(ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                
                _safetyPage = new EtherCATSafetyParameterPage();
                _safetyPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _safetyPage.ConnectorId = this.ConnectorId;
                _safetyPage.Editor = this;
                _safetyPage.Reload();
            }
            catch (Exception e)
            {
                // Reload failures are reported as an error message instead of propagating to the
                // caller.
                APEnvironment.MessageService.Error(e.ToString(), "ReloadException");
            }
        }

        public override void Save(bool bCommit)
        {
            if (_safetyPage != null)
                _safetyPage.Save(bCommit);
        }

        public IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            // Only positions that carry every bit of SAFETYPOSITIONID are routed to the safety
            // page. The offset is not passed on, only the position and length.
            if ((lPosition & ETCConstants.SAFETYPOSITIONID) == ETCConstants.SAFETYPOSITIONID)
            {
                _safetyPage.Select(lPosition, nLength);
                return _safetyPage;
            }
            else
                return null;
        }

        public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
        {
            // Every pair of positions compares as equal.
            return 0;
        }
    }
}
