/*
 * Accepts a connector when any registered logger page filter factory yields a filter for it, keeps
 * that filter, and later builds a communication editor in logger mode around it.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region IConnectorEditorFactory Implementation

	[TypeGuid("{1A92CCDB-E539-42EC-A182-2CCE00B35F7D}")]
	public class LoggerEditorFactory : IConnectorEditorFactory
	{
		ILoggerPageFilter _filterInstance;
		#region IConnectorEditorFactory Members

		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			
			// The first factory returning a filter wins with score 99; the filter stays in a
			// field, so Create depends on an earlier GetMatch on the same instance.
			foreach (ILoggerPageFilterFactory filterFactory in APEnvironment.LoggerPageFactories)
			{
				if ((_filterInstance = filterFactory.CreateLoggerPageFilter(connector)) != null)
				{
					return 99;
				}
			}
			return -1;
		}


		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			// Without a filter from an earlier GetMatch, Create returns null.
			if (_filterInstance != null)
			{
				return new DeviceCommunicationEditor(deviceObject, true, _filterInstance, null);
			}
			return null;
		}

		#endregion
	}

	#endregion IConnectorEditorFactory Implementation
}
