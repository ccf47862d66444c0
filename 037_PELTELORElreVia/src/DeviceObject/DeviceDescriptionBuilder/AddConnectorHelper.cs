/*
 * Creates a connector builder from the module type, interface and adapter, inserts its node into
 * the owning builder, and returns it. The older AddConnector entry point only forwards to
 * AddConnector2.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class AddConnectorHelper : HelperBase, IBuilderAddConnector2, IBuilderAddConnector
	{
		public AddConnectorHelper(BuilderBase builder)
			: base(builder)
		{
		}

		public IBuilderConnector AddConnector(int nModuleType, string stInterface, IBuilderAdapter adapter)
		{
			return AddConnector2(nModuleType, stInterface, adapter);
		}

		public IBuilderConnector2 AddConnector2(int nModuleType, string stInterface, IBuilderAdapter adapter)
		{
			ConnectorBuilder connector = new ConnectorBuilder(_context, nModuleType, stInterface, adapter);
			NodeBuilder xmlConnector = connector.Value;
			// The node is inserted into the owner as soon as the connector is created.
			_builder.InsertChild(xmlConnector);

			return connector;
		}

	}
}
