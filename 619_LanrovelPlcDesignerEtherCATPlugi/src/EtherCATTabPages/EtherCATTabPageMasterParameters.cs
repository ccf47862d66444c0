/*
 * Shows a fixed set of one connector's host parameters in a two-column list view. The abstract
 * base does the work, and two pages choose the ids: master settings and master diagnosis. Reload
 * clears and refills the list from the connector; it runs in the constructor and whenever the
 * editor frame is assigned. FormatValue lets a page turn a raw value into display text. The pages
 * only display: Save and frame release do nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatMasterFile;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATTabPages
{
    /// <summary>
    /// A page of the EtherCAT master's connector editor that lists some of the master connector's
    /// parameters, each with its name and value; Reload reads them again from the connector.
    /// </summary>
    public abstract class EtherCATTabPageMasterParameters : UserControl, IEditorPage, IMyEditorPage
    {
        /// <summary>
        /// May be null; Reload then shows an empty list.
        /// </summary>
        private readonly IConnector connector;
        /// <summary>
        /// The order of the ids is the row order; an id the connector lacks gets no row.
        /// </summary>
        private readonly long[] parameterIds;

        protected EtherCATTabPageMasterParameters(IConnectorEditor editor, IConnector connector, long[] parameterIds)
        {
            Editor = editor;
            this.connector = connector;
            this.parameterIds = parameterIds;
            // The first column holds the parameter's visible name and the second its value under
            // an empty header.
            List = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true, HideSelection = false };
            List.Columns.Add(Resources.ColumnName, 250);
            List.Columns.Add(string.Empty, 150);
            Controls.Add(List);
            // Because this virtual path runs in the base constructor, a FormatValue override runs
            // before the derived constructor body and must not rely on derived instance fields.
            Reload();
        }

        protected IConnectorEditor Editor { get; }

        internal ListView List { get; }

        public abstract string PageName { get; }

        public Icon Icon => null;

        public Control Control => this;

        public void Reload()
        {
            // Clearing first keeps repeated reloads from duplicating rows.
            List.Items.Clear();
            foreach (long id in parameterIds)
            {
                IParameter parameter = connector?.HostParameterSet.GetParameter(id);
                if (parameter != null)
                {
                    List.Items.Add(new ListViewItem(new[] { parameter.VisibleName, FormatValue(id, parameter.Value) }));
                }
            }
        }

        /// <summary>The value as the page shows it.</summary>
        protected virtual string FormatValue(long parameterId, string value) => value;

        /// <summary>
        /// Nothing is committed because the page never edits a parameter.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        /// <summary>
        /// Reading again when a frame is assigned picks up values that changed while the page was
        /// detached.
        /// </summary>
        public void ConnectorEditorFrameAssigned()
        {
            Reload();
        }

        public void ConnectorEditorFrameReleased()
        {
        }
    }

    /// <summary>The master's settings: net ID, cycle time, state change timeouts, control and boot mode.</summary>
    public class EtherCATTabPageMasterSettings : EtherCATTabPageMasterParameters
    {
        /// <summary>
        /// These ids, in this order, are the rows of the settings page.
        /// </summary>
        public EtherCATTabPageMasterSettings(IConnectorEditor editor, IConnector connector)
            : base(editor, connector, new[]
            {
                ETCHelper.PARAM_ID_NETID, ETCHelper.PARAM_ID_ETC_MASTER_CYCLE_TIME,
                ETCHelper.PARAM_ID_ETC_MASTER_TIMEOUT_INIT_TO_PREOP, ETCHelper.PARAM_ID_ETC_MASTER_TIMEOUT_PREOP_TO_OP,
                ETCHelper.PARAM_ID_ETC_MASTER_MMCSETTINGS, ETCHelper.PARAM_ID_MASTER_CONTROL_MODE, ETCHelper.PARAM_ID_MASTER_BOOT_MODE,
            })
        {
        }

        public override string PageName => Resources.ETCMasterSettingsPageName;
    }

    /// <summary>The master's diagnosis: its Ethernet link and its state (as text).</summary>
    public class EtherCATTabPageDiagnosticMaster : EtherCATTabPageMasterParameters
    {
        internal const long PARAM_ID_ETHERNET_LINK_UP = 0x80003023;
        internal const long PARAM_ID_GET_STATE_RESPONSE = 0x80003201;

        public EtherCATTabPageDiagnosticMaster(IConnectorEditor editor, IConnector connector)
            : base(editor, connector, new[] { PARAM_ID_ETHERNET_LINK_UP, PARAM_ID_GET_STATE_RESPONSE })
        {
        }

        public override string PageName => Resources.ETCTabPageDiagnosticNameMaster;

        protected override string FormatValue(long parameterId, string value)
        {
            // Only a value that parses as ushort becomes state text, through Common with true as
            // its first argument; anything else, such as a blank or non-numeric string, is shown
            // unchanged.
            if (parameterId == PARAM_ID_GET_STATE_RESPONSE && ushort.TryParse(value, out ushort state))
            {
                return Common.GetEtherCATMasterOrSlaveStateText(true, state);
            }
            return value;
        }
    }
}
