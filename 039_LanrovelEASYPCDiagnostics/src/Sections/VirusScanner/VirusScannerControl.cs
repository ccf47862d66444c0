/*
 * Shows the virus scanners recorded by a scanner section as name and version rows in a copyable
 * list, filled once when the control loads.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.VirusScanner
{
	using System;
	using System.Windows.Forms;

	public partial class VirusScannerControl : UserControl
    {
        #region Private Fields

        private readonly VirusScannerSection virusScannerSection;
        #endregion Private Fields

        #region Public Constructors
        public VirusScannerControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The parameterless constructor leaves the section null, and Load then shows an empty
        /// list.
        /// </summary>
        public VirusScannerControl(VirusScannerSection virusScannerSection) : this()
        {
            this.virusScannerSection = virusScannerSection;
        }
        #endregion Public Constructors

        #region Private Methods

        private void VirusScannerControl_Load(object sender, EventArgs e)
        {
            if (this.virusScannerSection == null)
            {
                return;
            }

            try
            {
                foreach (VirusScanners virusScanner in this.virusScannerSection.VirusScanners)
                {
                    // Scanners without a name are left out.
                    if (virusScanner.Name != null)
                    {
                        var virusScannerListItem = new ListViewItem(virusScanner.Name);
                        virusScannerListItem.SubItems.Add(virusScanner.Version);
                        this.listView_AVirus.Items.Add(virusScannerListItem);
                    }
                }
            }
            catch (Exception exception)
            {
                // A failure while enumerating stops the filling, keeps the rows already added and
                // is logged.
                HelperClasses.EasyPCDiagnosticsLogger.Log(exception.Message, HelperClasses.EasyPCDiagnosticsLogType.Error);
            }
        }
        #endregion Private Methods
    }
}
