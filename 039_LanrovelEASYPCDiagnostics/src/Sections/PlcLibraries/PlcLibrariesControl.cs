/*
 * Shows the libraries of a PlcLibrariesSection in a grouped list view and narrows them with a
 * search box. The constructor stores the section and builds the list once. Every change of the
 * search text rebuilds the list from the section's current PlcLibraryGroups, so the rows reflect
 * both the section data and the filter.
 */
using System;
using System.Windows.Forms;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.GuiToolbox.EditControls.Search;

namespace Lanrovel.EASYPCDiagnostics.Sections.PlcLibraries
{
    public partial class PlcLibrariesControl : UserControl
    {
        /// <summary>
        /// Held so the list can be rebuilt on each search without the caller passing the section
        /// again.
        /// </summary>
        private readonly PlcLibrariesSection plcLibrariesSection;

        public PlcLibrariesControl()
        {
            InitializeComponent();
        }

        public PlcLibrariesControl(PlcLibrariesSection plcLibrariesSection)
            : this()
        {
            this.plcLibrariesSection = plcLibrariesSection;
            UpdateLibraryList();
        }

        /// <summary>
        /// retrieves list of libraries from the libraryControl
        /// </summary>
        private void UpdateLibraryList()
        {
            try
            {
                // Layout is suspended while the list is cleared and refilled. It is resumed in the
                // finally block, so both the early return on null groups and any exception still
                // resume it.
                lvTargetLibraries.SuspendLayout();
                lvTargetLibraries.Items.Clear();
                lvTargetLibraries.Groups.Clear();
                
                if (plcLibrariesSection.PlcLibraryGroups == null)
                {
                    return;
                }

                foreach (var plcLibraryGroup in plcLibrariesSection.PlcLibraryGroups)
                {
                    // A group is added for every library group, whether or not the filter leaves
                    // any of its libraries.
                    var g = new ListViewGroup(plcLibraryGroup.Name, HorizontalAlignment.Left);
                    lvTargetLibraries.Groups.Add(g);

                    foreach (PlcLibrary plcLibrary in plcLibraryGroup.PlcLibrary)
                    {
                        // An empty search shows every library. Otherwise the name must contain the
                        // text anywhere, ignoring case: searching "tim" matches "LanrovelTimer".
                        if (string.IsNullOrEmpty(searchTextBoxLibraryNames.SearchText) ||
                            (plcLibrary.Name.IndexOf(searchTextBoxLibraryNames.SearchText, StringComparison.OrdinalIgnoreCase) >= 0))
                        {
                            try
                            {
                                var item = new ListViewItem(plcLibrary.Name)
                                               {
                                                   Group = g
                                               };
                                item.SubItems.Add(plcLibrary.Version);
                                lvTargetLibraries.Items.Add(item);

                            }
                            catch (Exception exception)
                            {
                                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
            finally
            {
                lvTargetLibraries.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Event to handle the search text changed event to search the perticular library from the given list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchTextBoxLibraryNames_SearchTextChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole list rather than hiding rows, because cleared rows are not kept
            // anywhere.
            UpdateLibraryList();
        }
    }
}
