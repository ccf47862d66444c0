/*
 * Links a tab page to the device editor. The factory claims connectors whose device identification
 * type and module type are both 34, answering 100 for those and -1 otherwise, and creates a
 * PbTabPageConnectorEditor for them. The editor holds a single PbTabPageConfiguration page and
 * tells it when a connector editor frame is assigned.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Profibus
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{DB8F388F-63B6-42EA-9CA7-DB8440667D07}")]
    class ProfibusTabPageFactory : IConnectorEditorFactory
    {

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new PbTabPageConnectorEditor(deviceObject, connector, paramFilter);
        }

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (deviceObject.DeviceIdentification.Type == 34)
            {
                if (connector.ModuleType == 34)
                {
                    return 100;
                }
            }
            return -1;
        }

    }


    public class PbTabPageConnectorEditor : IConnectorEditor
    {
        private IConnectorEditorFrame _edFrame;
        private int _iConnId;
        private HideParameterDelegate _paramFilter;
        /// <summary>
        /// Holds exactly one page, a PbTabPageConfiguration; the frame setter casts element 0 to
        /// that type.
        /// </summary>
        private IEditorPage[] _pages;

        public PbTabPageConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // The filter is kept only so that GetParameterFilter can return it.
            _paramFilter = paramFilter;
            // create pages
            _pages = new IEditorPage[] { new PbTabPageConfiguration(this, connector) };
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _edFrame;
            }
            set
            {
                _edFrame = value;
                // The page is notified only when a non-null frame is assigned, so clearing the
                // frame does not reach it.
                if (_edFrame != null)
                {
                    (_pages[0] as PbTabPageConfiguration).ConnectorEditorFrameAssigned();
                }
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

        public bool HideGenericEditor
        {
            get
            {
                return false;
            }

        }

        public IEditorPage[] Pages
        {
            get
            {
                return _pages;
            }

        }

        public void Reload()
        {
        }

        public void Save(bool bCommit)
        {
        }
    }
}
