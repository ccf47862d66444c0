/*
 * Shows the ident number and slot number of a module connector on an editor page with two
 * read-only text boxes. The page keeps no data of its own. register stores the connector editor.
 * Each Reload then looks up the connector through that editor's frame, reads the module header
 * structure from the connector's host parameter set, and writes the two values into the text
 * boxes. register must run before Reload, because Reload dereferences the stored editor.
 */
using PELTELOR.ElreVia.Core.DefaultObjects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Xml;
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.DeviceLogger;
using PELTELOR.ElreVia.Core.Tasks;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.ProfinetIO
{
    [AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_module_general.htm")]
    [AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/pnio_parameters_module.htm")]
    [AssociatedOnlineHelpTopic("core.deviceeditorprofinetio.editor.chm::/pnio_parameters_module.htm")]
    public partial class PNIOModuleInfoControl : UserControl, IEditorPage, IEditorPageAppearance
    {
        /// <summary>
        /// Parameter ID of the header structure whose ModuleId and SlotNumber members Reload reads.
        /// </summary>
        private const long PARAMID_MODULE_HEADER = 69632L;

        IConnectorEditor _editor;

        public PNIOModuleInfoControl()
        {
            InitializeComponent();
        }
        #region IEditorPage Members
        internal void register(IConnectorEditor editor)
        {
            _editor = editor;
        }

        public void Reload()
        {
            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
            // When the frame returns no connector, the text boxes keep whatever text they showed
            // before.
            if (connector != null)
            {
                ParameterSetAdapter paramSet = new ParameterSetAdapter(connector.HostParameterSet as IParameterSet2);

                StructParameter headerData = paramSet.ReadStruct(PARAMID_MODULE_HEADER);
                // The ident number is shown through FormatUtil.CreateIdentNr, while the slot
                // number is shown with plain decimal ToString.
                uint identNr = (uint)headerData.ReadNumber<uint>("ModuleId");
                ushort slotNr = (ushort)headerData.ReadNumber<ushort>("SlotNumber");
                _tbIdentNumber.Text = FormatUtil.CreateIdentNr(identNr);
                _tbSlotNumber.Text = slotNr.ToString();
            }
        }

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public String PageName
        {
            get { return Strings.PNIOParametersPage_Name; }
        }

        public string PageIdentifier
        {
            // Fixed identifier that distinguishes this page from the submodule page, which returns
            // "PNIOSubmoduleParameters".
            get { return "PNIOModuleParameters"; }
        }
        #endregion
    }
}
