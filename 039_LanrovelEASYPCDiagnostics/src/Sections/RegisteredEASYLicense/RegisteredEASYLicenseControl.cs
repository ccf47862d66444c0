/*
 * Shows the registered license details of one section object as a two-column name/value list. The
 * section constructor adds one row per field in a fixed order, with the localized label from the
 * resources in the first column and the section's value in the second. The test-license
 * remaining-days row appears only when that value is non-empty. An exception while filling is
 * logged, and the rows added before it stay in the list.
 */
using System;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.EASYPCDiagnostics.Sections.RegisteredEASYLicense
{
    public class RegisteredEASYLicenseControl : UserControl
    {
        private IContainer components;
        private SectionListView listViewRegisteredEASYLicense;
        private ColumnHeader columndRegisteredEASYLicenseValueName;
        private ColumnHeader columnRegisteredEASYLicenseValue;

        /// <summary>
        /// Builds only the empty layout. The section constructor chains to this one so the list
        /// view exists before any row is added to it.
        /// </summary>
        public RegisteredEASYLicenseControl()
        {
            this.InitializeComponent();
        }

        public RegisteredEASYLicenseControl(RegisteredEASYLicenseSection registeredEasyLicenseSection)
            : this()
        {
            try
            {
                this.listViewRegisteredEASYLicense.Items.Add(new ListViewItem(new[] { Resources.LicenseLevel, registeredEasyLicenseSection.LicenseLevel }));
                this.listViewRegisteredEASYLicense.Items.Add(new ListViewItem(new[] { Resources.LicenseType, registeredEasyLicenseSection.LicenseType }));
                // The row is skipped when the value is null or empty, so the list has six rows in
                // that case and seven otherwise.
                if (!string.IsNullOrEmpty(registeredEasyLicenseSection.TestLicenseRemainingDays))
                {
                     this.listViewRegisteredEASYLicense.Items.Add(new ListViewItem(new[] { Resources.TestLicenseRemainingDays, registeredEasyLicenseSection.TestLicenseRemainingDays }));
                }
                this.listViewRegisteredEASYLicense.Items.Add(new ListViewItem(new[] { Resources.RegisteredEASYLicenseInstallationDate, registeredEasyLicenseSection.InstallationDate }));
                this.listViewRegisteredEASYLicense.Items.Add(new ListViewItem(new[] { Resources.RegisteredEASYLicenseInstallationDateTestLicense, registeredEasyLicenseSection.InstallationDateTestLicense }));
                this.listViewRegisteredEASYLicense.Items.Add(new ListViewItem(new[] { Resources.UserName, registeredEasyLicenseSection.UserName }));
                this.listViewRegisteredEASYLicense.Items.Add(new ListViewItem(new[] { Resources.CompanyName, registeredEasyLicenseSection.CompanyName }));
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the list view with its two columns, applies the resource values stored under
        /// each control's name, and then adds the list view to the control. Layout is suspended
        /// while this setup runs.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(RegisteredEASYLicenseControl));
            this.listViewRegisteredEASYLicense = new SectionListView();
            this.columndRegisteredEASYLicenseValueName = new ColumnHeader();
            this.columnRegisteredEASYLicenseValue = new ColumnHeader();
            this.SuspendLayout();

            this.listViewRegisteredEASYLicense.Columns.AddRange(new[] { this.columndRegisteredEASYLicenseValueName, this.columnRegisteredEASYLicenseValue });
            resources.ApplyResources(this.listViewRegisteredEASYLicense, "listViewRegisteredEASYLicense");
            this.listViewRegisteredEASYLicense.FullRowSelect = true;
            this.listViewRegisteredEASYLicense.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewRegisteredEASYLicense.Name = "listViewRegisteredEASYLicense";
            this.listViewRegisteredEASYLicense.UseCompatibleStateImageBehavior = false;
            this.listViewRegisteredEASYLicense.View = View.Details;

            resources.ApplyResources(this.columndRegisteredEASYLicenseValueName, "columndRegisteredEASYLicenseValueName");
            resources.ApplyResources(this.columnRegisteredEASYLicenseValue, "columnRegisteredEASYLicenseValue");

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.listViewRegisteredEASYLicense);
            this.Name = "RegisteredEASYLicenseControl";
            this.ResumeLayout(false);
        }
    }
}
