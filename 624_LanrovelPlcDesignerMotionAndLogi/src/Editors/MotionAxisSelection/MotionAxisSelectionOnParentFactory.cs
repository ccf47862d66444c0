/*
 * Builds an editor tab for two kinds of connector: motion connectors on an EtherCAT slave, and
 * encoder connectors on a slave module. For each, it gathers the drive-connection connectors of
 * the axis devices found from that device. GetMatch claims such connectors, and Create builds the
 * nested editor. The editor's constructor collects the connectors and holds either no page or one
 * MotionAxisSelectionEditorOnParent page built over them. Setting ConnectorEditorFrame tells each
 * page that a frame was assigned or released. Reload and Save do nothing here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.MotionAxisSelection
{
	[TypeGuid("{81266247-0C6B-4739-B513-211484DFF3E0}")]
	public class MotionAxisSelectionOnParentFactory : IConnectorEditorFactory
	{
		public class MotionAxisSelectionParentTabPageConnectorEditor : IConnectorEditor, IBaseDeviceEditor
		{
			private IConnectorEditorFrame _edFrame;

			private int _iConnId;

			private HideParameterDelegate _paramFilter;

			private IEditorPage[] _pages;

			public IConnectorEditorFrame ConnectorEditorFrame
			{
				get
				{
					return _edFrame;
				}
				set
				{
					_edFrame = value;
					// The constructor sets _pages on every path, so it is never null here. Every
					// page it creates is a MotionAxisSelectionEditorOnParent, which the casts
					// below depend on.
					if (_pages.Length != 0)
					{
						if (_edFrame != null)
						{
							for (int i = 0; i < _pages.Length; i++)
							{
								((MotionAxisSelectionEditorOnParent)_pages[i]).ConnectorEditorFrameAssigned();
							}
						}
						else
						{
							for (int j = 0; j < _pages.Length; j++)
							{
								((MotionAxisSelectionEditorOnParent)_pages[j]).ConnectorEditorFrameReleased();
							}
						}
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

			public bool HideGenericEditor => false;

			public IEditorPage[] Pages => _pages;

			public MotionAxisSelectionParentTabPageConnectorEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
			{
				_paramFilter = paramFilter;
				List<IConnector> list = new List<IConnector>();
				List<Guid> list2 = new List<Guid>();
				if (connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_NEW || connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_OLD)
				{
					foreach (IConnector connector2 in connector.GetDeviceObject().Connectors)
					{
						// Only the connector with the lowest id among those of the same module
						// type on the device gets a page. For example, with ids 3 and 5, the
						// editor for 5 sees 3 and returns with no pages, so the selection shows
						// once.
						if (connector2.ModuleType == connector.ModuleType && connector2.ConnectorId < connector.ConnectorId)
						{
							_pages = new IEditorPage[0];
							return;
						}
					}
					// Axis devices are searched first and axis-encoder devices second. The object
					// guids in list2 make a device found by both searches contribute only once.
					var array = APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(deviceObject, Common.DEVICE_TYPE_AXIS_CONN);
					foreach (IDeviceObject deviceObject2 in array)
					{
						if (!list2.Contains(((IObject)deviceObject2).MetaObject.ObjectGuid))
						{
							// The device is read through the object manager by project handle and
							// guid, and the connectors of that read object are scanned.
							foreach (IConnector connector3 in ((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(((IObject)deviceObject2).MetaObject.ProjectHandle, ((IObject)deviceObject2).MetaObject.ObjectGuid).Object).Connectors)
							{
								if (connector3.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION)
								{
									list.Add(connector3);
									list2.Add(((IObject)deviceObject2).MetaObject.ObjectGuid);
									// The break keeps at most one drive-connection connector per
									// device: the first one in connector order.
									break;
								}
							}
						}
					}
					array = APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(deviceObject, Common.DEVICE_TYPE_AXISENC_CONN);
					foreach (IDeviceObject deviceObject3 in array)
					{
						if (!list2.Contains(((IObject)deviceObject3).MetaObject.ObjectGuid))
						{
							foreach (IConnector connector4 in ((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(((IObject)deviceObject3).MetaObject.ProjectHandle, ((IObject)deviceObject3).MetaObject.ObjectGuid).Object).Connectors)
							{
								if (connector4.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION)
								{
									list.Add(connector4);
									list2.Add(((IObject)deviceObject3).MetaObject.ObjectGuid);
									break;
								}
							}
						}
					}
				}
				else if (connector.ModuleType == Common.CONNECTOR_ID_MOTION_SLICE_ENC)
				{
					// For an encoder slice connector, only axis-encoder devices are searched, with
					// the same one-connector-per-device rule.
					var array2 = APEnvironment.LanrovelUtilities.DeviceObjects.FindDevices(deviceObject, Common.DEVICE_TYPE_AXISENC_CONN);
					foreach (IDeviceObject deviceObject4 in array2)
					{
						if (!list2.Contains(((IObject)deviceObject4).MetaObject.ObjectGuid))
						{
							foreach (IConnector connector5 in ((IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(((IObject)deviceObject4).MetaObject.ProjectHandle, ((IObject)deviceObject4).MetaObject.ObjectGuid).Object).Connectors)
							{
								if (connector5.ModuleType == Common.CONNECTOR_TYPE_LENZEMOTIONDRIVE_CONNECTION)
								{
									list.Add(connector5);
									list2.Add(((IObject)deviceObject4).MetaObject.ObjectGuid);
									break;
								}
							}
						}
					}
				}
				// The list is never null here, so only an empty result leads to the empty page
				// array.
				if (list == null || list.Count == 0)
				{
					_pages = new IEditorPage[0];
				}
				else
				{
					_pages = new IEditorPage[1]
					{
						new MotionAxisSelectionEditorOnParent(this, list)
					};
				}
			}

			public HideParameterDelegate GetParameterFilter()
			{
				return _paramFilter;
			}

			public void Reload()
			{
			}

			public void Save(bool bCommit)
			{
			}
		}

		private const int AXIS_CONNECTOR_MODULE_TYPE = 33110;

		/// <summary>
		/// Returns 100 when the device type and connector module type match one of the two cases,
		/// and -1 for anything else.
		/// </summary>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			if (deviceObject.DeviceIdentification.Type == Common.DEVICE_TYPE_ETHERCATSLAVE)
			{
				if (connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_NEW || connector.ModuleType == Common.CONNECTOR_ID_MOTION_ETC_SLAVE_OLD)
				{
					return 100;
				}
			}
			if (deviceObject.DeviceIdentification.Type == Common.DEVICE_TYPE_ETHERCATSLAVEMODULE && connector.ModuleType == Common.CONNECTOR_ID_MOTION_SLICE_ENC)
			{
				return 100;
			}
			return -1;
		}

		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			// Each call builds a new editor, so the device searches run again at creation time.
			return new MotionAxisSelectionParentTabPageConnectorEditor(deviceObject, connector, paramFilter);
		}
	}
}
