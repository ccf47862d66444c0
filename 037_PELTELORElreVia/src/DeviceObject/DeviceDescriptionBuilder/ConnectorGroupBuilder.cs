/*
 * Builds an empty ConnectorGroup element and adds connectors to it through AddConnectorHelper.
 * AddConnector and AddConnector2 both use the one helper instance bound to this builder.
 */
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class ConnectorGroupBuilder : BuilderBase,
		IBuilderConnectorGroup2
	{
		#region IBuilderConnectorGroup

		readonly AddConnectorHelper _addConnectorHelper;

		public ConnectorGroupBuilder(BuilderContext context)
			: base(context)
		{
			_xmlElement = new NodeBuilder("ConnectorGroup");
			_addConnectorHelper = new AddConnectorHelper(this);
		}
		public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter)
		{
			return _addConnectorHelper.AddConnector(nModuleType, stInterface, adapter);
		}

		#endregion

		#region IBuilderConnectorGroup2 Members

		/// <summary>
		/// Takes the same arguments as AddConnector and returns the helper's IBuilderConnector2
		/// result.
		/// </summary>
		public IBuilderConnector2 AddConnector2(int nModuleType, string stInterface, IBuilderAdapter adapter)
		{
			return _addConnectorHelper.AddConnector2(nModuleType, stInterface, adapter);
		}

		#endregion
	}
}
