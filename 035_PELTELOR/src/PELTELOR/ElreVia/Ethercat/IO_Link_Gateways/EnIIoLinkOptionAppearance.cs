namespace PELTELOR.ElreVia.Ethercat.IO_Link_Gateways
{
    using System;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// EnIIoLinkOptionAppearance Factory interface
    /// </summary>
    [TypeGuid("{F6155D6C-12FB-47D4-90DB-34D8CDE506AF}")]
    public class EnIIoLinkOptionAppearance : IAppearancePageFactory
    {
        /// <summary>
        /// Called, when device editor show new connector selection for a scanned device 
        /// </summary>
        /// <param name="nProjectHandle">current project</param>
        /// <param name="connector">the current connector</param>
        /// <param name="page">the editor page hosting the connector selection editor or null</param>
        /// <param name="bShowEditor">
        /// True if it should be shown
        /// False if it should not be shown (default)
        /// </param>
        public int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
        {
            // Defaults to hidden so every path that returns -1 leaves bShowEditor false.
            bShowEditor = false;
            if (connector.ModuleType == 162 || connector.ModuleType == 163)
            {
                // A null page, or one not implementing IEditorPageAppearance, gives a null
                // identifier and no match; only the EnIIoLinkOptionPage identifier returns 1000.
                IEditorPageAppearance pageAppearance = page as IEditorPageAppearance;
                if (pageAppearance?.PageIdentifier == EnIIoLinkOptionPage.Identifier)
                {
                    bShowEditor = true;
                    return 1000;
                }
            }
            return -1;
        }
    }
}
