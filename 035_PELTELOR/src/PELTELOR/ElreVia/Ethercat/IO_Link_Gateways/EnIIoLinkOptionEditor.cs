namespace PELTELOR.ElreVia.Ethercat.IO_Link_Gateways
{
    using System;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceEditor;

    internal class EnIIoLinkOptionEditor : EthercatBaseEditor
    {
        private EnIIoLinkOptionPage _page;
        /// <summary>
        ///     Pages of the editor for direct access
        /// </summary>
        public override IEditorPage[] Pages
        {
            get
            {
                // Returns the page built by the latest Reload; before any Reload the array holds a
                // single null.
                return new IEditorPage[] { _page };
            }
        }

        /// <summary>
        /// Reload the editor with all content
        /// </summary>
        public override void Reload()
        {
            try
            {
                _page = new EnIIoLinkOptionPage();
                // Frame and connector id must be set before _page.Reload, which reads both to
                // fetch the connector.
                _page.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _page.ConnectorId = this.ConnectorId;
                _page.Reload();
            }
            catch (Exception ex)
            {
                // Failures are reported through the message service instead of propagating to the
                // host.
                APEnvironment.MessageService.Error(ex.ToString(), @"EnIIoLinkOptioReloadException");
            }
        }

        /// <summary>
        /// Save the changes and transfer them to the device object
        /// </summary>
        /// <param name="bCommit">set to false it will revert all changes</param>
        public override void Save(bool bCommit)
        {
            _page.Save(bCommit);
        }
    }
}
