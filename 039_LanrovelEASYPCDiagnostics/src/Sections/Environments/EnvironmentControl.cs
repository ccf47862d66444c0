/*
 * Shows an EnvironmentSection as a grouped two-column list, with a name in the first column and a
 * value in the second. The constructor that takes a section first runs the designer setup through
 * this(). It then calls FillEnvironemnt, which clears the list and calls one fill method per part
 * of the section in a fixed order: operating system, storage, temporary directories, .NET
 * Framework, USB devices, then date and time. Each fill method adds its own group and then rows
 * that point at that group. Each fill method also catches and logs its own exceptions, so a
 * failure ends only the group being filled.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.Environments
{
    using Lanrovel.EASYPCDiagnostics.HelperClasses;
    using Lanrovel.EASYPCDiagnostics.Properties;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Class for EnvironmentControl Gui.
    /// </summary>
    public class EnvironmentControl : UserControl
    {
        private IContainer components;
        /// <summary>
        /// The only list in the control, holding every group and row; InitializeComponent creates
        /// it with a name column and a value column.
        /// </summary>
        private SectionListView listViewEnvironment;
        private ColumnHeader columnEnvironmentValueName;
        private ColumnHeader columnEnvironmentValue;

        /// <summary>
        /// Initializes a new instance of the EnvironmentControl class.
        /// </summary>
        public EnvironmentControl()
        {
            // Creates listViewEnvironment and its columns; every fill method dereferences that
            // field, so this has to run before any of them.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the EnvironmentControl class.
        /// </summary>
        /// <param name="currentEnvironmentSection">EnvironmentSection.</param>
        public EnvironmentControl(EnvironmentSection currentEnvironmentSection)
            : this()
        {
            // The : this() chain guarantees InitializeComponent has already run, so the list
            // exists when filling starts.
            this.FillEnvironemnt(currentEnvironmentSection);
        }
        
        /// <summary>
        /// Function for Fill EnvironmentInformation.
        /// </summary>
        /// <param name="environmentSection">EnvironmentSection.</param>
        private void FillEnvironemnt(EnvironmentSection environmentSection)
        {
            try
            {
                // Both items and groups are cleared, so the list holds only this section's data;
                // clearing only items would leave the old group headers behind if this method ran
                // again.
                this.listViewEnvironment.Items.Clear();
                this.listViewEnvironment.Groups.Clear();
                // All section parts are read up front; if the section is null the first read
                // throws, the catch below logs it, and the list stays empty.
                EnvironmentOperatingSystem environmentOperatingSystem = environmentSection.OperatingSystem;
                ReadOnlyCollection<EnvironmentStorageDrive> environmentStorageDrive = environmentSection.StorageDevices;
                ReadOnlyCollection<EnvironmentDirectory> environmentTemporaryDirectory = environmentSection.TemporaryDirectories;
                ReadOnlyCollection<string> environmentDotNetFramework = environmentSection.DotNetFrameworks;
                ReadOnlyCollection<EnvironmentUSBDevice> environmentUSBDevice = environmentSection.USBDevices;
                EnvironmentDateTime environmentDateTime = environmentSection.DateTime;

                // The call order sets the order in which groups are added and therefore appear in
                // the list.
                this.FillEnvironmentOperatingSystem(environmentOperatingSystem);
                this.FillEnvironmentStorageDrive(environmentStorageDrive);
                this.FillEnvironmentTemporaryDirectory(environmentTemporaryDirectory);
                this.FillEnvironmentDotNetFramework(environmentDotNetFramework);
                this.FillEnvironmentUSBDevices(environmentUSBDevice);
                this.FillEnvironemntDateTime(environmentDateTime);
            }
            catch (Exception exception)
            {
                // Only the exception message is logged, and nothing is rethrown, so the control is
                // still constructed, possibly with only some groups filled.
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Function for Fill EnvironmentOperatingSystem.
        /// </summary>
        /// <param name="operatingSystem">EnvironmentOperatingSystem.</param>
        private void FillEnvironmentOperatingSystem(EnvironmentOperatingSystem operatingSystem)
        {
            try
            {
                // The group is added to the list's Groups collection before any rows that refer to
                // it are added.
                ListViewGroup listViewGroupOperatingSystem = new ListViewGroup(Resources.OperatingSystem);
                this.listViewEnvironment.Groups.Add(listViewGroupOperatingSystem);

                // Fill OS Version
                ListViewItem environmentValue = new ListViewItem(Resources.OSVersion, listViewGroupOperatingSystem);
                // The item text fills the first column with the label, and each SubItems.Add fills
                // the next column with the value.
                environmentValue.SubItems.Add(operatingSystem.OSVersion);
                this.listViewEnvironment.Items.Add(environmentValue);

                // Fill OS last installed ServicePack
                environmentValue = new ListViewItem(Resources.LastInstalledServicePackVersion, listViewGroupOperatingSystem);
                environmentValue.SubItems.Add(operatingSystem.LastInstalledServicePack);
                this.listViewEnvironment.Items.Add(environmentValue);

                // Fill Machinename
                environmentValue = new ListViewItem(Resources.MachineName, listViewGroupOperatingSystem);
                environmentValue.SubItems.Add(operatingSystem.MachineName);
                this.listViewEnvironment.Items.Add(environmentValue);

                // Fill RAMSize
                for (int index = 0; index < operatingSystem.RAMSize.Count(); index++)
                {
                    // The one-based number index + 1 is passed as the format argument, so a
                    // RAMSize list with three entries produces three rows whose labels receive 1,
                    // 2 and 3.
                    environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.RAMSizeMemoryBank, index + 1), listViewGroupOperatingSystem);
                    environmentValue.SubItems.Add(operatingSystem.RAMSize[index]);
                    this.listViewEnvironment.Items.Add(environmentValue);
                }

                // Fill PAGEMemorySize
                for (int index = 0; index < operatingSystem.PAGEMemorySize.Count(); index++)
                {
                    // No format argument is passed, so every page-memory row carries the same
                    // label and only the value column tells them apart.
                    environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.PAGEMemorySize), listViewGroupOperatingSystem);
                    environmentValue.SubItems.Add(operatingSystem.PAGEMemorySize[index]);
                    this.listViewEnvironment.Items.Add(environmentValue);
                }

                // Fill Processor MAX Speed (MHz)
                environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.ProcessorMAXSpeed), listViewGroupOperatingSystem);
                // Processor speed, monitor size and system directory each add exactly one row,
                // whatever their values are.
                environmentValue.SubItems.Add(operatingSystem.ProcessorMaxSpeed);
                this.listViewEnvironment.Items.Add(environmentValue);

                // Fill PrimaryMonitorSize
                environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.PrimaryMonitorSize), listViewGroupOperatingSystem);
                environmentValue.SubItems.Add(operatingSystem.PrimaryMonitorSize);
                this.listViewEnvironment.Items.Add(environmentValue);

                // Fill System Directory
                environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.SystemDirectory), listViewGroupOperatingSystem);
                environmentValue.SubItems.Add(operatingSystem.SystemDirectory);
                this.listViewEnvironment.Items.Add(environmentValue);

                // Fill OS Core Language(s)
                for (int i = 0; i < operatingSystem.OSCoreLanguage.Count(); i++)
                {
                    // One row per core language, all sharing one label, in the order of the
                    // OSCoreLanguage list.
                    environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.OSCoreLanguage), listViewGroupOperatingSystem);
                    environmentValue.SubItems.Add(operatingSystem.OSCoreLanguage[i]);
                    this.listViewEnvironment.Items.Add(environmentValue);
                }

                // Fill OS Active Language Pack
                environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.OSActiveLanguagePack), listViewGroupOperatingSystem);
                environmentValue.SubItems.Add(operatingSystem.OSActiveLanguagePack);
                this.listViewEnvironment.Items.Add(environmentValue);

                // Fill Manufacturer(s)
                for (int i = 0; i < operatingSystem.Manufacturer.Count(); i++)
                {
                    // Manufacturer and Model below both follow the same pattern: one row per list
                    // entry, each with an identical label.
                    environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.Manufacturer), listViewGroupOperatingSystem);
                    environmentValue.SubItems.Add(operatingSystem.Manufacturer[i]);
                    this.listViewEnvironment.Items.Add(environmentValue);
                }

                // Fill Hardware Model(s)
                for (int i = 0; i < operatingSystem.Model.Count(); i++)
                {
                    environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.Model), listViewGroupOperatingSystem);
                    environmentValue.SubItems.Add(operatingSystem.Model[i]);
                    this.listViewEnvironment.Items.Add(environmentValue);
                }

                // Fill User Name
                environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.UserName), listViewGroupOperatingSystem);
                environmentValue.SubItems.Add(operatingSystem.UserName);
                this.listViewEnvironment.Items.Add(environmentValue);

                // Fill DPI of DisplayConfiguration
                environmentValue = new ListViewItem(string.Format(CultureInfo.InvariantCulture, Resources.DPI), listViewGroupOperatingSystem);
                // Dpi is the last row of the group; if an exception stops this method earlier, the
                // rows already added stay in the list and only the later ones are missing.
                environmentValue.SubItems.Add(operatingSystem.Dpi);
                this.listViewEnvironment.Items.Add(environmentValue);
            }
            catch (Exception exception)
            {
                // Catching here instead of letting the exception reach FillEnvironemnt means the
                // storage, directory, framework, USB and date groups are still filled after an
                // operating-system failure.
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Function for Fill EnvironmentStorageDrive.
        /// </summary>
        /// <param name="environmentStorageDrive">EnvironmentStorageDrive.</param>
        private void FillEnvironmentStorageDrive(IList<EnvironmentStorageDrive> environmentStorageDrive)
        {
            try
            {
                ListViewGroup listViewGroupStorageDrive = new ListViewGroup(Resources.StorageDevices);
                this.listViewEnvironment.Groups.Add(listViewGroupStorageDrive);
                // An empty drive list still adds the group, just with no rows under it.
                for (int index = 0; index < environmentStorageDrive.Count(); index++)
                {
                    // The label joins the drive name with the resource text, separated by a space,
                    // so a drive named C:\ gets the label "C:\ " followed by the resource text.
                    ListViewItem environmentValue = new ListViewItem(environmentStorageDrive[index].Name + " " + Resources.FreeSpaceSize, listViewGroupStorageDrive);
                    // The value is free space and total size joined by a slash; for FreeSpace 20
                    // and TotalSize 100 it reads "20/100", using each value's string form.
                    environmentValue.SubItems.Add(environmentStorageDrive[index].FreeSpace + "/" + environmentStorageDrive[index].TotalSize);
                    this.listViewEnvironment.Items.Add(environmentValue);
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Function for Fill EnvironmentTemporaryDirectory.
        /// </summary>
        /// <param name="environmentTemporaryDirectory">EnvironmentTemporaryDirectory.</param>
        private void FillEnvironmentTemporaryDirectory(IList<EnvironmentDirectory> environmentTemporaryDirectory)
        {
            try
            {
                ListViewGroup listViewGroupTemporaryDirectory = new ListViewGroup(Resources.TemporaryDirectory);
                this.listViewEnvironment.Groups.Add(listViewGroupTemporaryDirectory);
                for (int index = 0; index < environmentTemporaryDirectory.Count(); index++)
                {
                    ListViewItem environmentValue = new ListViewItem(environmentTemporaryDirectory[index].Name, listViewGroupTemporaryDirectory);
                    // Path and status share the value column, separated by a single space.
                    environmentValue.SubItems.Add(environmentTemporaryDirectory[index].Path + " " + environmentTemporaryDirectory[index].Status);
                    // The AccessStatus flag sets the row colour: true shows the row in black, and
                    // false shows it in red so that directory stands out.
                    if (environmentTemporaryDirectory[index].AccessStatus)
                    {
                        environmentValue.ForeColor = Color.Black;
                    }
                    else
                    {
                        environmentValue.ForeColor = Color.Red;
                    }

                    this.listViewEnvironment.Items.Add(environmentValue);
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Function for Fill EnvironmentDotNetFramework.
        /// </summary>
        /// <param name="environmentDotNetFramework">EnvironmentDotNetFramework.</param>
        private void FillEnvironmentDotNetFramework(IList<string> environmentDotNetFramework)
        {
            try
            {
                ListViewGroup listViewGroupDotNetFramework = new ListViewGroup(Resources.DotNetFrameworkInstallations);
                this.listViewEnvironment.Groups.Add(listViewGroupDotNetFramework);
                for (int index = 0; index < environmentDotNetFramework.Count(); index++)
                {
                    // Every framework row uses the same label; the installation string from the
                    // list is the only thing that tells the rows apart.
                    ListViewItem environmentValue = new ListViewItem(Resources.DotNetFramework, listViewGroupDotNetFramework);
                    environmentValue.SubItems.Add(environmentDotNetFramework[index]);
                    this.listViewEnvironment.Items.Add(environmentValue);
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }      

        /// <summary>
        /// Function for Fill EnvironmentUSBDevices.
        /// </summary>
        /// <param name="environmentUSBDevice">EnvironmentUSBDevice items.</param>
        private void FillEnvironmentUSBDevices(IList<EnvironmentUSBDevice> environmentUSBDevice)
        {
            try
            {
                ListViewGroup listViewGroupEnvironmentUSBDevices = new ListViewGroup(Resources.ConnectedUSBDevices);
                this.listViewEnvironment.Groups.Add(listViewGroupEnvironmentUSBDevices);
                for (int i = 0; i < environmentUSBDevice.Count(); i++)
                {
                    // Unlike most groups, the first column here comes from the data, the device
                    // Caption, and the second column shows its Status.
                    ListViewItem environmentValue = new ListViewItem(environmentUSBDevice[i].Caption, listViewGroupEnvironmentUSBDevices);
                    environmentValue.SubItems.Add(environmentUSBDevice[i].Status);
                    this.listViewEnvironment.Items.Add(environmentValue);
                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Function for Fill EnvironemntDateTime.
        /// </summary>
        /// <param name="environmentDateTime">EnvironmentDateTime.</param>
        private void FillEnvironemntDateTime(EnvironmentDateTime environmentDateTime)
        {
            try
            {
                // Date and time form the last group, because FillEnvironemnt calls this method
                // last.
                ListViewGroup listViewGroupEnvironmentDateTime = new ListViewGroup(Resources.DateTime);
                this.listViewEnvironment.Groups.Add(listViewGroupEnvironmentDateTime);
                
                // Fill Date
                ListViewItem environmentValue = new ListViewItem(Resources.Date, listViewGroupEnvironmentDateTime);
                // Date and Time are added as the strings they already are; no formatting or
                // culture is applied in this control.
                environmentValue.SubItems.Add(environmentDateTime.Date);
                this.listViewEnvironment.Items.Add(environmentValue);

                // Fill Time
                environmentValue = new ListViewItem(Resources.Time, listViewGroupEnvironmentDateTime);
                environmentValue.SubItems.Add(environmentDateTime.Time);
                this.listViewEnvironment.Items.Add(environmentValue);
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Dispose the Resource.
        /// </summary>
        /// <param name="disposing">Disposing resources.</param>
        override protected void Dispose(bool disposing)
        {
            // When disposing is true the call came through Dispose(), so the components container
            // can be released; on the finalizer path only the base class runs.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // The base call always runs, which releases the UserControl itself and the list view
            // in its Controls collection.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Initialise the visual design.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EnvironmentControl));
            this.listViewEnvironment = new SectionListView();
            this.columnEnvironmentValueName = new ColumnHeader();
            this.columnEnvironmentValue = new ColumnHeader();
            this.SuspendLayout();
            // 
            // listViewEnvironment
            // 
            this.listViewEnvironment.Columns.AddRange(new ColumnHeader[] {
            this.columnEnvironmentValueName,
            this.columnEnvironmentValue});
            resources.ApplyResources(this.listViewEnvironment, "listViewEnvironment");
            this.listViewEnvironment.FullRowSelect = true;
            this.listViewEnvironment.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listViewEnvironment.Name = "listViewEnvironment";
            this.listViewEnvironment.UseCompatibleStateImageBehavior = false;
            this.listViewEnvironment.View = View.Details;
            // 
            // columnEnvironmentValueName
            // 
            resources.ApplyResources(this.columnEnvironmentValueName, "columnEnvironmentValueName");
            // 
            // columnEnvironmentValue
            // 
            resources.ApplyResources(this.columnEnvironmentValue, "columnEnvironmentValue");
            // 
            // EnvironmentControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.listViewEnvironment);
            this.Name = "EnvironmentControl";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
