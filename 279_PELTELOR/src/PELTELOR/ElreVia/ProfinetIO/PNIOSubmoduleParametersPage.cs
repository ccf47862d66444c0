/*
 * Editor page for a submodule that shows the ident number and subslot number of the first
 * submodule configuration. It also hosts a UserParameterControl whose Controller does the actual
 * parameter editing. register hands the connector editor to both the page and that control.
 * Reload, Save, unregister and the online flag are then forwarded to the Controller, and Reload
 * also refreshes the two read-only text boxes from the connector's host parameter set. register
 * must be called before Reload or Save.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.DefaultObjects;
using PELTELOR.ElreVia.Core.DeviceLogger;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Tasks;
using PELTELOR.ElreVia.Core.Xml;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineWin;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO
{
    [AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_module_general.htm")]
    [AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/pnio_parameters_module.htm")]
    [AssociatedOnlineHelpTopic("core.deviceeditorprofinetio.editor.chm::/pnio_parameters_module.htm")]
    public partial class PNIOSubmoduleParametersPage : UserControl, IEditorPage, IEditorPageAppearance3
    {
        IConnectorEditor editor;

        public PNIOSubmoduleParametersPage()
        {
            InitializeComponent();

            //correct anchored and notanchored panels for being in scroll control
            using (Graphics g = this.CreateGraphics())
            {
                // Scales the designer's minimum scroll size by the display DPI relative to 96; at
                // 144 DPI a minimum width of 400 becomes (int)(1.5 * 400) = 600.
                this.AutoScrollMinSize = new Size(
                   (int)(g.DpiX / 96f * this.AutoScrollMinSize.Width),
                   (int)(g.DpiY / 96f * this.AutoScrollMinSize.Height));
                if (g.DpiX != 96f || g.DpiY != 96f)
                {
                    // On any display other than 96 DPI, the table layout loses its right and
                    // bottom anchors, so it keeps its scaled size inside the scrolling area
                    // instead of stretching with the page; the left and top anchors stay as they
                    // were.
                    tableLayoutPanel.Anchor &= ~(AnchorStyles.Right | AnchorStyles.Bottom);
                }
            }
        }

        #region IEditorPage Members

        internal void register(IConnectorEditor editor)
        {
            this.editor = editor;
            this._userParameterControl.register(editor, true);
        }

        internal void unregister(IConnectorEditor editor)
        {
            this._userParameterControl.Controller.Unregister(editor); 
        }

        public void Reload()
        {
            // The user parameters are reloaded first, even when the connector lookup below yields
            // null and the text boxes are left untouched.
            _userParameterControl.Controller.Reload();
            IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            if (connector != null)
            {
                // Index 1 selects the first submodule configuration; only its ident number and
                // subslot number are displayed.
                int paramID = ParamIDFactory.CreateSubmoduleConfigID(1);
                ParameterSetAdapter paramSet = new ParameterSetAdapter(connector.HostParameterSet as IParameterSet2);
                StructParameter param = paramSet.ReadStruct(paramID);
                // If the structure is not present in the parameter set, the text boxes keep their
                // previous text.
                if (param.Exists)
                {
                    Submodule readSubmodule = SubModuleData.ReadSubmoduleStruct(param);
                    _tbIdentNumber.Text = FormatUtil.CreateIdentNr(readSubmodule.identNr);
                    // The slot box on this page shows the submodule's subslot number, not a module
                    // slot.
                    _tbSlotNumber.Text = readSubmodule.subslotNumber.ToString();
                }
            }
        }

        public void Save(bool bCommit)
        {
            _userParameterControl.Controller.Save(bCommit);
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
            get { return "PNIOSubmoduleParameters"; }
        }
        #endregion

        #region IEditorPageAppearance3
        public bool HasOnlineMode
        {
            get { return false; }
        }

        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                // A new list is built on every get, so a caller can change the returned list
                // without affecting the page; the user parameter control is its only entry.
                Control[] controls = new Control[] { _userParameterControl };
                return new List<Control>(controls);
            }
        }

        public bool IsOnline
        {
            set
            {
                // The online state goes only to the user parameter controller; the page itself
                // keeps no copy, and the property has no getter.
                _userParameterControl.Controller.IsOnline = value;
            }
        }
        #endregion
    }
}
