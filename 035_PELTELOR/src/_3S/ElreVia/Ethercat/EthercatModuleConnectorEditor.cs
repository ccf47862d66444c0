/*
 * Connector editor for an EtherCAT module that offers at most one page, the SDO page. Reload
 * creates the page and wires it to this editor, the frame and the connector id. Pages returns it
 * only when the module's SDO-count parameter is a number above zero, and Save forwards to it.
 */
using System;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    class EthercatModuleConnectorEditor : EthercatBaseEditor
    {
        private EtherCATSDOPage _sdoPage;

        public override void SetConnectorEditorFrame(IConnectorEditorFrame parentFrame)
        {
            if (_sdoPage != null)
            {
                _sdoPage.ConnectorEditorFrame = parentFrame;
            }
        }

        /// <summary>
        /// Returns the SDO page only when the module has the SDO-count parameter and its text
        /// parses to a value above 0. An empty or non-numeric value leaves value at 0, and then an
        /// empty array is returned.
        /// </summary>
        public override IEditorPage[] Pages
        {
            get
            {
                IConnector module = this.ConnectorEditorFrame.GetConnector(ConnectorId, false);
                if (module != null)
                {
                    if (module.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
                    {
                        string numberOfSdos = module.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS).Value;

                        if (!String.IsNullOrEmpty(numberOfSdos))
                        {
                            long value;
                            Int64.TryParse(numberOfSdos, out value);
                            if (value > 0)
                            {
                                return new IEditorPage[] { _sdoPage };
                            }
                        }
                    }
                }
                return new IEditorPage[] { };
            }
        }

        /// <summary>
        /// Creates a new SDO page on each call, replacing the earlier one. Any exception is shown
        /// through MessageService instead of being passed to the caller.
        /// </summary>
        public override void Reload()
        {
            try
            {
                if (this.XmlHelper == null)
                {
                    this.XmlHelper = new XMLFileHelper(ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                }
                _sdoPage = new EtherCATSDOPage();
                _sdoPage.Editor = this;
                _sdoPage.ConnectorEditorFrame = this.ConnectorEditorFrame;
                _sdoPage.ConnectorId = this.ConnectorId;
                _sdoPage.Reload();
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error(exc.ToString(), "ReloadException");
            }
        }

        /// <summary>
        /// Needs a Reload that got as far as creating the page; with _sdoPage still null this
        /// throws.
        /// </summary>
        public override void Save(bool bCommit)
        {
            _sdoPage.Save(bCommit);
        }
    }
}
