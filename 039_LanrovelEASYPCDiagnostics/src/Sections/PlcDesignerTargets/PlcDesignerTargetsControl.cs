/*
 * Fills the PLC target list view from a PlcDesignerTargetsSection. Each target group in the
 * section becomes a list view group with a localized header, and each target in it becomes one
 * row. Rows whose status matches a missing-file or duplicate-file message are drawn in red. All
 * the work happens once, in the constructor, and failures are logged rather than thrown.
 */
using System;
using System.Windows.Forms;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;

namespace Lanrovel.EASYPCDiagnostics.Sections.PlcDesignerTargets
{
    public partial class PlcDesignerTargetsControl : UserControl
    {
        public PlcDesignerTargetsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs InitializeComponent through this() first, so the list view and its six columns
        /// exist before any rows are added.
        /// </summary>
        public PlcDesignerTargetsControl(PlcDesignerTargetsSection plcDesignerTargetsSection) : this()
        {
            try
            {
                // clear all the items from the list box
                lstPlcTargets.Items.Clear();
                lstPlcTargets.Groups.Clear();

                if (lstPlcTargets == null)
                {
                    lstPlcTargets = new SectionListView();
                }

                lstPlcTargets.FullRowSelect = true;

                foreach (var element in plcDesignerTargetsSection.PlcTargetGroups)
                {
                    // Only the three known names get their own header text. Any other name falls
                    // back to the shared "other" title, but each element still gets its own group
                    // object, so two unknown names show two headers with the same text.
                    ListViewGroup group = null;
                    //element.Name should be unique 
                    switch (element.Name)
                    {
                        case "9300":
                            group = new ListViewGroup(Resources.PLCTargetGroup_9300, HorizontalAlignment.Left);
                            break;
                        case "9400":
                            group = new ListViewGroup(Resources.PLCTargetGroup_9400, HorizontalAlignment.Left);
                            break;
                        case "SoftPLC":
                            group = new ListViewGroup(Resources.PLCTargetGroup_SoftPLC, HorizontalAlignment.Left);
                            break;
                        default:
                            group = new ListViewGroup(Resources.PLCTargetGroup_other, HorizontalAlignment.Left);
                            break;
                    }
                    lstPlcTargets.Groups.Add(group);

                    foreach (var dtls in element.Targets)
                    {
                        try
                        {
                            // The name fills the first column. The sub-items follow in the same
                            // order as the columns declared with the list view: id, folder,
                            // registry key, setup version, status. Changing this order puts values
                            // under the wrong headers.
                            var item = new ListViewItem(dtls.Name);
                            item.SubItems.Add(dtls.TargetId);
                            item.SubItems.Add(dtls.InstallationFolder);
                            item.SubItems.Add(dtls.RegistryKey);
                            item.SubItems.Add(dtls.SetupVersion);
                            item.SubItems.Add(dtls.Status);

                            // The resource texts are trimmed before comparing, so a status turns
                            // red only if it equals the message without its surrounding
                            // whitespace.
                            if (dtls.Status == Resources.TargetFileNotExist.Trim() || dtls.Status == Resources.TargetFileDoublet.Trim())
                            {
                                item.ForeColor = System.Drawing.Color.Red;
                            }
                            item.Group = group;
                            lstPlcTargets.Items.Add(item);
                        }
                        catch (Exception ex)
                        {
                            // A failing target is logged and skipped, so the remaining targets of
                            // the group still appear.
                            EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }
    }
}
