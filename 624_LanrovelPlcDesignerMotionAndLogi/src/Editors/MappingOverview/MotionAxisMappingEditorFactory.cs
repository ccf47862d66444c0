/*
 * Decides whether a device and connector pair gets a motion axis mapping overview, and builds the
 * editor that shows it. GetMatch scores the pair, and Create wraps the device, connector and
 * parameter filter in the nested editor. The editor's constructor collects drive connection
 * connectors, either the given connector itself or ones found on related axis devices, and builds
 * one MotionAxisMappingOverviewEditor page for each. Later, setting the editor frame tells every
 * page that a frame was attached or released.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EngineInterface;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.OptionStorageWin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.MappingOverview
{
    [TypeGuid("{C1FFAED5-864E-437C-B30D-F2004DCA80CC}")]
    public class MotionAxisMappingEditorFactory : IConnectorEditorFactory
    {
        private const int AXIS_CONNECTOR_MODULE_TYPE = 33110;

        /// <summary>
        /// Returns 100 for either of two accepted device and connector combinations and -1 for
        /// anything else.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // First combination is a drive connector on an axis or older drive device type, and
            // the device must also carry the generic device id.
            if (connector.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_ETC)
            {
                if (deviceObject.DeviceIdentification.Type == Common.DEVICE_TYPE_AXIS_ETC || deviceObject.DeviceIdentification.Type == Common.DEVICE_TYPE_OLD_LENZEMOTIONDRIVE_ETC)
                {
                    if (deviceObject.DeviceIdentification.Id == Common.DEVICE_ID_GENERICDEVICE)
                    {
                        return 100;
                    }
                }
            }

            // Second combination is an EtherCAT slave device with the new or old motion slave
            // connector type, and the device id is not checked here.
            if (deviceObject.DeviceIdentification.Type == Common.DEVICE_TYPE_ETHERCATSLAVE)
            {
                if (connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_NEW || connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_OLD)
                {
                    return 100;
                }
            }            

            return -1;
        }

        /// <summary>
        /// Each call builds a new editor, and nothing is cached between calls.
        /// </summary>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new MotionAxisMappingEditorTabPageConnectorEditor(deviceObject, connector, paramFilter);
        }

        public class MotionAxisMappingEditorTabPageConnectorEditor : IConnectorEditor
        {
            /// <summary>
            /// Holds the frame set by the host, and is null once the frame has been released.
            /// </summary>
            private IConnectorEditorFrame _edFrame;
            private int _iConnId;
            private HideParameterDelegate _paramFilter;
            /// <summary>
            /// Built once in the constructor, and empty when this connector is not the first of its
            /// type.
            /// </summary>
            private IEditorPage[] _pages;

            public MotionAxisMappingEditorTabPageConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            {
                this._paramFilter = paramFilter;
                // The connector list and the GUID list of owning devices stay index aligned, and
                // the GUID list keeps a device from contributing twice.
                List<IConnector> lstMotionAndLogicDriveConnectors = new List<IConnector>();
                List<Guid> lstMotionAndLogicDriveConnectorGuids = new List<Guid>();

                if (connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_NEW || connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_OLD)
                {
                    // Only the slave connector with the lowest ConnectorId of its type builds
                    // pages. For example, with two slave connectors of ids 1 and 2, the one with
                    // id 2 finds id 1 here and gets no pages, so the overview appears once.
                    foreach (IConnector conn in connector.GetDeviceObject().Connectors)
                    {
                        if (conn.ModuleType == connector.ModuleType && conn.ConnectorId < connector.ConnectorId)
                        {
                            _pages = new IEditorPage[0];
                            return;
                        }
                    }

                    // Walks the devices of the axis connection type found from deviceObject, and
                    // takes only generic id devices not yet seen.
                    foreach (IDeviceObject dev in APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(deviceObject, Common.DEVICE_TYPE_AXIS_CONN))
                    {
                        if (!lstMotionAndLogicDriveConnectorGuids.Contains(dev.MetaObject.ObjectGuid) && dev.DeviceIdentification.Id == Common.DEVICE_ID_GENERICDEVICE)
                        {
                            // Opens the device through the object manager for reading, to reach
                            // its connectors.
                            IDeviceObject temp = (IDeviceObject)PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(dev.MetaObject.ProjectHandle, dev.MetaObject.ObjectGuid).Object;
                            foreach (IConnector conn in temp.Connectors)
                            {
                                if (conn.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION)
                                {
                                    lstMotionAndLogicDriveConnectors.Add(conn);
                                    lstMotionAndLogicDriveConnectorGuids.Add(dev.MetaObject.ObjectGuid);
                                    // The break keeps only the first drive connection connector of
                                    // each device, so each device adds one page.
                                    break;
                                }
                            }
                        }
                    }
                   
                }
                else if (connector.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_ETC)
                {
                    // A direct drive connector is itself the only source for a page.
                    lstMotionAndLogicDriveConnectors.Add(connector);
                    lstMotionAndLogicDriveConnectorGuids.Add(deviceObject.MetaObject.ObjectGuid);
                }

                if(lstMotionAndLogicDriveConnectors == null && lstMotionAndLogicDriveConnectors.Count == 0)
                {
                    _pages = new IEditorPage[0];
                    return;
                }

                // One page per collected connector, in the order they were found.
                _pages = new IEditorPage[lstMotionAndLogicDriveConnectors.Count];
                for (int i =0; i < lstMotionAndLogicDriveConnectors.Count; i++)
                {
                    _pages[i] = new MotionAxisMappingOverviewEditor(this, lstMotionAndLogicDriveConnectors.ToArray()[i]);
                }
                                
            }

            public IConnectorEditorFrame ConnectorEditorFrame
            {
                get
                {
                    return this._edFrame;
                }
                set
                {
                    this._edFrame = value;
                    // A non-null frame calls ConnectorEditorFrameAssigned on every page, while
                    // null calls ConnectorEditorFrameReleased. With no pages, only the field is
                    // updated.
                    if (this._pages.Length > 0)
                    {
                        if (this._edFrame != null)
                        {
                            for (int i = 0; i < this._pages.Length; i++)
                            {
                                ((MotionAxisMappingOverviewEditor)this._pages[i]).ConnectorEditorFrameAssigned();
                            }
                            return;
                        }
                        for (int i = 0; i < this._pages.Length; i++)
                        {
                            ((MotionAxisMappingOverviewEditor)this._pages[i]).ConnectorEditorFrameReleased();
                        }
                    }
                }
            }

            /// <summary>
            /// Stored and returned as set, and nothing else in this class reads it.
            /// </summary>
            public int ConnectorId
            {
                get
                {
                    return this._iConnId;
                }
                set
                {
                    this._iConnId = value;
                }
            }

            /// <summary>
            /// Returns the filter given at construction, unchanged.
            /// </summary>
            public HideParameterDelegate GetParameterFilter()
            {
                return this._paramFilter;
            }

            public bool HideGenericEditor
            {
                get
                {
                    return false;
                }
            }

            /// <summary>
            /// Returns the array built in the constructor itself, not a copy.
            /// </summary>
            public IEditorPage[] Pages
            {
                get
                {
                    return this._pages;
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
}
