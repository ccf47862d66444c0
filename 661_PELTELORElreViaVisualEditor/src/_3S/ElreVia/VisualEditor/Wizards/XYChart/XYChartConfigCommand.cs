/*
 * Provides a visual editor command that opens the XY chart settings dialog for the chart selected
 * in the open visual editor. The command is visible only while such a chart is selected. Running
 * it reads the chart's properties packet from its "XYChart" member and passes it, with the project
 * handle, application GUID and object GUID, to the dialog. The modified packet is written back to
 * the editor only when the dialog ends with OK.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.XYChart
{
    [TypeGuid("{AA1E3C42-C4B6-40C9-B80C-F68616D33BAA}")]
    [AssociatedOnlineHelpTopicAttribute("core_Visualization.chm::/_visu_elem_xy_chart.htm")]
    public class XYChartConfigCommand : IStandardCommand
    {
        #region Override IStandardCommand
        public string Name
        {
            // Description and ToolTipText both resolve to this name.
            get { return Strings.XYChartConfig_Name; }
        }
        public string Description
        {
            get { return ToolTipText; }
        }
        public string ToolTipText
        {
            get { return Name; }
        }
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.VisualEditor.Resources.XYChartSmall.ico");
            }
        }
        public System.Drawing.Icon LargeIcon
        {
            get
            {
                // The large icon reuses the small one.
                return SmallIcon;
            }
        }

        /// <summary>
        /// The name path under which this command runs as a batch command; all instances share the
        /// array.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "xychartconfig" };

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public string[] CreateBatchArguments()
        {
            // The command needs no arguments, and ExecuteBatch reads none.
            return new string[] { };
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Hidden unless a visual editor is open in the compound element list and an XY chart
            // is selected in it; the index output is not used here.
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (editor == null)
                return false;

            int dummy;
            IVisualElem8 xyChart = editor.GetCurrentlySelectedXYChart(out dummy);
            return (xyChart != null);
        }
        public bool Enabled
        {
            // Always enabled, so IsVisible alone decides whether the command is offered.
            get { return true; }
        }

        public void AddedToUI()
        {
        }
        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }

        public virtual void ExecuteBatch(string[] arguments)
        {
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;

            int nIndex = 0;
            // With no open editor, the null-conditional call yields null and nothing happens.
            IVisualElem8 xyChart = editor?.GetCurrentlySelectedXYChart(out nIndex);
            if (xyChart != null)
            {
                IXYChartPropertiesPacket packet = null;
                // A packet is taken only if the member exists, has a value and that value is a
                // packet container; otherwise no dialog opens.
                IVisualElemMember member = xyChart.GetVisualElemMember("XYChart");
                if (member != null && member.Value != null)
                {
                    IXYChartPropertiesPacketContainer container = member.Value as IXYChartPropertiesPacketContainer;
                    if (container != null)
                    {
                        packet = container.Packet;
                    }
                }
                if (packet != null)
                {
                    IXYChartPropertiesPacket resultPacket = null;
                    // Starts as Cancel, so a missing dialog leaves the chart unchanged.
                    DialogResult res = DialogResult.Cancel;

                    IXYChartConfigDialog dlg = APEnvironment.CreateXYChartSettingsDialog();
                    if (dlg != null)
                    {
                        try
                        {
                            System.Guid applicationGuid = Utilities.GetApplicationGuid(editor.ProjectHandle, editor.ObjectGuid);
                            dlg.Initialize(editor.ProjectHandle, applicationGuid, editor.ObjectGuid, packet);
                            res = dlg.ShowDialogAndStorePosition();
                            resultPacket = dlg.ModifiedPacket;
                        }
                        finally
                        {
                            // The dialog is disposed even if initializing or showing it throws.
                            dlg.Dispose();
                        }
                    }

                    if (res == DialogResult.OK)
                    {
                        // The result is written under the same member name the packet was read
                        // from.
                        editor.SetXYChartPacket(resultPacket, "XYChart");
                    }
                }
            }
        }
        #endregion
    }
}
