/*
 * Editor factory that chooses the connector editor for backplane slice connectors. GetMatch scores
 * a connector 100 when its interface, module type and role fit a slice container parent, a slice
 * child or a free encoder child, and -1 otherwise. Create builds the editor class that fits the
 * connector's module type.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using System.Windows.Forms;
using System.Globalization;


namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
	[TypeGuid("{9F0A1762-FFF9-4c00-B637-65BB67E7E237}")]
	public class SliceContainerEditorFactory : IConnectorEditorFactory
	{
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			IConnectorEditor connectorEditor = null;

			try
			{
				int moduleType = connector.ModuleType;

				// Module types other than the three known ids produce null; any exception is shown
				// in a message box and also yields null.
				if (moduleType == Common.CONNECTOR_ID_SLICE_CONTAINER)
				{			
					connectorEditor = new SliceContainerConnectorEditor(deviceObject, connector, paramFilter);
				}
				else if (moduleType == Common.CONNECTOR_ID_SLICE)
				{
					connectorEditor = new SliceConnectorEditor(deviceObject, connector, paramFilter);
				}
				else if (moduleType == Common.CONNECTOR_ID_FREE_ENCODER)
				{
					connectorEditor = new SliceFreeEncoderEditor(deviceObject, connector, paramFilter);
				}
				else
				{
					connectorEditor = null;
				}

				return connectorEditor;
			}
			catch (Exception e)
			{
				MessageBox.Show("Exception: \n\n" + e.Message);
			}

			return null;
		}

		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			int iMatch = -1;

			int moduleType = connector.ModuleType;

			if (connector.Interface == Common.SLICE_CONTAINER_ITF_NAME)
			{
				if ((moduleType == Common.CONNECTOR_ID_SLICE_CONTAINER
						&& connector.ConnectorRole == ConnectorRole.Parent)
					 || (moduleType == Common.CONNECTOR_ID_SLICE
						 && connector.ConnectorRole == ConnectorRole.Child))
				{
					if (moduleType == Common.CONNECTOR_ID_SLICE)
					{
						IDeviceObject dev = ((IConnector3)connector).GetHost();
						if (dev != null)
						{
							// The host's device id is trimmed and split at spaces, and only a
							// two-part id is checked further. For example, a second part of 0300
							// parses as hex 768, which is above 0x02FF (767), so the slice is
							// rejected with -1.
							string[] strSplit = dev.DeviceIdentification.Id.Trim().Split(new char[] { ' ' });
							if (strSplit.Length == 2)
							{
								int doId = -1;

								if (Int32.TryParse(strSplit[1], NumberStyles.HexNumber, null, out doId))
								{
									if (doId > 0x02FF)
									{
										return -1;
									}
								}
							}
						}
					}

					iMatch = 100;
				}
			}

			// This check runs after the slice check and does not depend on its result.
			if (connector.Interface == Common.SLICE_FREE_ENCODER
				&& moduleType == Common.CONNECTOR_ID_FREE_ENCODER
				&& connector.ConnectorRole == ConnectorRole.Child)
			{
				iMatch = 100;
			}

			return iMatch;
		}
	}
}
