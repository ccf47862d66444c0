/*
 * Supplies the connector editor for CAN bus connectors. A factory accepts a device and connector
 * by their type numbers and creates an editor that holds a single tab page. The editor forwards
 * frame assignment to that page, and its Reload and Save are empty.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PLCDesigner3.EtherCATPlugIn.CAN;
namespace Lanrovel.PlcDesigner.CAN.PlugIn.Editor
{
    /// <summary>
    /// CAN editor factory to create editor for can bus devices
    /// </summary>
    [TypeGuid("{085C1424-0776-4B09-B545-E0301DFB21B0}")]
    internal class CanTabPageFactory : IConnectorEditorFactory
    {
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new CanBusTabPageConnectorEditor(deviceObject, connector, paramFilter);
        }

        /// <summary>
        /// Claims the connector with score 100 only when both the device identification type and
        /// the connector module type are 15; -1 declines it.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (deviceObject.DeviceIdentification.Type == 15 && connector.ModuleType == 15)
                return 100;
            return -1;
        }
    }

    public class CanBusTabPageConnectorEditor : IConnectorEditor
    {
        #region variables

        private IConnectorEditorFrame _edFrame;
        private int _iConnId;
        private readonly HideParameterDelegate _paramFilter;
        private readonly IEditorPage[] _pages;

        #endregion        

        /// <summary>
        /// deviceObject isn't kept; the page array always has exactly one page, built from this
        /// editor and the connector.
        /// </summary>
        public CanBusTabPageConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            _paramFilter = paramFilter;
            _pages = new IEditorPage[] { new CanTabPageCanBus(this, connector) };
        }

        #region IConnectorEditor Members

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _edFrame;
            }
            set
            {
                // Page 0 is notified only when a non-null frame arrives; the cast holds because
                // the constructor only ever puts a CanTabPageCanBus there.
                _edFrame = value;

                if (_edFrame != null)
                    ((CanTabPageCanBus)_pages[0]).ConnectorEditorFrameAssigned();
            }
        }

        public int ConnectorId
        {
            get
            {
                return _iConnId;
            }
            set
            {
                _iConnId = value;
            }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return _paramFilter;
        }

        public bool HideGenericEditor => false;

        public IEditorPage[] Pages => _pages;

        /// <summary>
        /// Reload and Save are empty, so nothing here is reloaded or committed.
        /// </summary>
        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }

        #endregion
    }
}
