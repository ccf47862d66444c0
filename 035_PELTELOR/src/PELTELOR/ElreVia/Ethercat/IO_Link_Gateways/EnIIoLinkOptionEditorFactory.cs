namespace PELTELOR.ElreVia.Ethercat.IO_Link_Gateways
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceEditor;

    /// <summary>
    /// EnIIoLinkOptionEditorFactory Factory interface
    /// </summary>
    [TypeGuid("{CE8290E4-B939-46EE-A028-21B36F21C08C}")]
    public class EnIIoLinkOptionEditorFactory: IConnectorEditorFactory
    {
        /// <summary>
        /// Get match
        /// </summary>
        /// <param name="deviceObject">parent device</param>
        /// <param name="connector">connector guaranteed to be not null</param>
        /// <returns>match value; return -1 for non match</returns>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // Only connectors of module type 162 or 163 are candidates; every other connector gets
            // -1.
            if (connector.ModuleType != 162 && connector.ModuleType != 163)
                return -1;
            // The connector's IIoProvider parents are walked upward until an ancestor of type 64
            // enables the option or the chain ends.
            IIoProvider parent = (connector as IIoProvider).Parent;
            while (parent != null)
            {
                if (parent.TypeId == 64)
                {
                    string value = ((IDataElement)parent.ParameterSet.GetParameter((long)ETCConstants.ETC_MASTER_ENIEXPORTFORIOLINK))?.Value;
                    // A type 64 ancestor without the parameter, or with an empty value, ends the
                    // search with -1 at once. A value that is not "true" (case ignored) parses as
                    // false and the walk goes on upward.
                    if (string.IsNullOrEmpty(value))
                        return -1;
                    bool bOption = false;
                    bool.TryParse(value, out bOption);
                    if (bOption)
                        return 1000;
                }
                parent = parent.Parent;
            }

            return -1;
        }

        /// <summary>
        /// Create device editor
        /// </summary>
        /// <param name="deviceObject">the device object</param>
        /// <param name="connector">the connector</param>
        /// <param name="paramFilter">the paramfilter</param>
        /// <returns>created device editor</returns>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new EnIIoLinkOptionEditor();
        }
    }
}
