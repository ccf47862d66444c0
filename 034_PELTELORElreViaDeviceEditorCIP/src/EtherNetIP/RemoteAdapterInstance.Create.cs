using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>The remote adapter's instance of the scanner's driver function block (written from its callers).</summary>
    public static partial class RemoteAdapterInstance
    {
        /// <summary>
        /// Gives the adapter's used child connector the scanner's required library (under the library
        /// name given, else the scanner's) with an instance of the function block, named after the
        /// adapter object. Nothing without adapter, library or used child connector.
        /// </summary>
        public static void CreateNewInstance(IDeviceObject adapter, IRequiredLib requiredLib, string stLibraryName, string stNamespace, string stFbName)
        {
            if (adapter?.MetaObject == null || requiredLib == null)
                return;
            foreach (IConnector10 con in adapter.Connectors)
            {
                if (!EtherNetIPHelper.CheckChildConnectorUsed(con) || !(con.DriverInfo?.RequiredLibs is IRequiredLibsList2 libs))
                    continue;
                libs.AddRequiredLib(string.IsNullOrEmpty(stLibraryName) ? requiredLib.LibName : stLibraryName, requiredLib.Vendor, requiredLib.Version,
                    (requiredLib as IRequiredLib4)?.Identifier ?? string.Empty, (requiredLib as IRequiredLib3)?.PlaceHolderLib ?? string.Empty);
                IRequiredLib added = libs[libs.Count - 1];
                string stFb = string.IsNullOrEmpty(stNamespace) ? stFbName : stNamespace + "." + stFbName;
                (added?.FbInstances as IFbInstanceList2)?.AddFbInstance(stFb, adapter.MetaObject.Name);
                return;
            }
        }
    }
}
