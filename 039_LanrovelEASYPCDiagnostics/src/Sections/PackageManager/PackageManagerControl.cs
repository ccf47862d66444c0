/*
 * Shows the package manager diagnostics held by a PackageManagerSection in a two-tab user control.
 * On construction, the details list view is filled with rows in this order: five setting rows in
 * one group, name and status rows for each local firewall, then the last received packages under a
 * bold header row. On Load, the attribute file names go into the list box. Picking one asks the
 * section for that file's content and shows it in the read-only text box. The section passed to
 * the constructor is the only data source for every method here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;

namespace Lanrovel.EASYPCDiagnostics.Sections.PackageManager
{
    public partial class PackageManagerControl : UserControl
    {
        /// <summary>
        /// Set only by the section constructor; the parameterless constructor leaves it null.
        /// </summary>
        private readonly PackageManagerSection packageManagerSection;

        public PackageManagerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the designer controls exist before
        /// FillPackageManager writes rows into the list view.
        /// </summary>
        public PackageManagerControl(PackageManagerSection packageManagerSection): this()
        {
            this.packageManagerSection = packageManagerSection;
            FillPackageManager();
        }


        private void FillPackageManager()
        {
            try
            {
                // Clearing items and groups first means a repeated fill starts from an empty list
                // instead of appending duplicate rows and groups.
                listViewPackageManager.Items.Clear();
                listViewPackageManager.Groups.Clear();

                //Fill PackageManager details
                var packageGroup = new ListViewGroup(Resources.PackageManagerHeader,
                                                            HorizontalAlignment.Left)
                {
                    Header = Resources.PackageManagerHeader
                };

                //AutomaticallyUpdate Search
                var packageItem = new ListViewItem(Resources.SearchAutomaticallyUpdates);
                // Each row puts a resource label in the first column and the section's value in
                // the second; the third column stays empty for these rows.
                packageItem.SubItems.Add(packageManagerSection.SearchAutomaticallyUpdates);
                packageItem.Group=packageGroup;
                listViewPackageManager.Items.Add(packageItem);

                //Server Address
                var packageItem2 = new ListViewItem(Resources.ServerAddress);
                packageItem2.SubItems.Add(packageManagerSection.ServerAddress);
                packageItem2.Group = packageGroup;
                listViewPackageManager.Items.Add(packageItem2);

                //InstallPackageWithoutPrompt
                var packageItem3 = new ListViewItem(Resources.InstallPackageWithoutPrompt);
                packageItem3.SubItems.Add(packageManagerSection.InstallPackageWithoutPrompt);
                packageItem3.Group = packageGroup;
                listViewPackageManager.Items.Add(packageItem3);

                //Proxy server
                var packageItem4 = new ListViewItem(Resources.InternetOption_ProxyServer);
                packageItem4.SubItems.Add(packageManagerSection.InternetOptionProxyServer);
                packageItem4.Group = packageGroup;
                listViewPackageManager.Items.Add(packageItem4);

                // The group is registered after four rows are tagged; the HTTP result row below
                // joins the same group afterwards and is shown with them.
                listViewPackageManager.Groups.Add(packageGroup);

                //HttpRequestResult
                var packageItem5 = new ListViewItem(Resources.HttpResult);
                packageItem5.SubItems.Add(packageManagerSection.HttpRequestResult);
                packageItem5.Group = packageGroup;
                listViewPackageManager.Items.Add(packageItem5);

                // Firewall rows and then the last received package rows follow the settings group;
                // both methods catch and log their own errors, so a failure there never reaches
                // the catch below.
                FillFirewallDetails();
               
                FillLastReceivedPackagesDictionary();

            }
            catch (Exception exception)
            {
                // An exception while building the settings rows ends the fill there, before the
                // firewall and package sections, and is only logged.
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        private void FillFirewallDetails()
        {
            try
            {
                var localFirewalls = packageManagerSection.LocalFirewalls.ToArray();
                // No firewalls means no firewall group at all, unlike the last received packages
                // group, which always shows its header row.
                if (localFirewalls == null || localFirewalls.Length == 0) return;

                var firewallGroup = new ListViewGroup(Resources.FireWallGroup, HorizontalAlignment.Left);
                firewallGroup.Header = Resources.Firewalls;

                foreach (var localFirewall in localFirewalls)
                {
                    try
                    {
                        // Each firewall adds two rows, one for its name and one for its status, so
                        // two firewalls give four rows in the group.
                        var packageItem = new ListViewItem(Resources.Name);
                        packageItem.SubItems.Add(localFirewall.Name);

                        var packageItem2 = new ListViewItem(Resources.Status);
                        packageItem2.SubItems.Add(localFirewall.Status);

                        packageItem.Group = firewallGroup;
                        packageItem2.Group = firewallGroup;

                        listViewPackageManager.Items.Add(packageItem);
                        listViewPackageManager.Items.Add(packageItem2);

                        listViewPackageManager.Groups.Add(firewallGroup);
                    }
                    catch (Exception exception)
                    {
                        // A failing firewall is logged and skipped; the remaining firewalls are
                        // still listed.
                        EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                    }

                }
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }


        private void FillLastReceivedPackagesDictionary()
        {
            try
            {
                var lastReceivedPackageDetails = packageManagerSection.LastReceivedPackageDictionary.ToArray();

                var lastReceivedGroup = new ListViewGroup(Resources.LastReceivedPackageDictionaryDetails,
                                                        HorizontalAlignment.Left)
                {
                    Header = Resources.LastReceivedPackageDictionaryGroupHeader
                };

                //Titles of each section
                var packageItem = new ListViewItem(Resources.Server);
                // The three header cells line up with the list view's three columns, which the
                // designer names Server, TimeStamp and CheckSum.
                packageItem.SubItems.Add(Resources.Date);
                packageItem.SubItems.Add(Resources.CheckSum);
                
                packageItem.Group = lastReceivedGroup;

                //CRGEN391407: make ListView titles fonts bold and underlined in the GUI
                packageItem.Font = new Font(packageItem.Font.FontFamily, 10, FontStyle.Underline | FontStyle.Bold);
                
                listViewPackageManager.Items.Add(packageItem);
                listViewPackageManager.Groups.Add(lastReceivedGroup);

                // The header row and group are added before this check, so an empty dictionary
                // still shows the group with its header.
                if (lastReceivedPackageDetails == null || lastReceivedPackageDetails.Length == 0) return;

                foreach (var packageDictionaryDetail in lastReceivedPackageDetails)
                {
                    try
                    {
                        // Each entry fills one row: server name, date time and checksum in the
                        // three columns, under the header row added above.
                        var receivedPackageItem = new ListViewItem(packageDictionaryDetail.ServerName);
                        receivedPackageItem.SubItems.Add(packageDictionaryDetail.DateTime);
                        receivedPackageItem.SubItems.Add(packageDictionaryDetail.Checksum);
                        receivedPackageItem.Group = lastReceivedGroup;


                        listViewPackageManager.Items.Add(receivedPackageItem);
                    }
                    catch (Exception exception)
                    {
                        EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                    }
                }
               
            } catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        private void PackageManagerControl_Load(object sender, EventArgs e)
        {
            // Filled on Load rather than in the constructor, after the designer has hooked this
            // handler.
            foreach (var item in packageManagerSection.PackageAttributesFileNames)
            {
                listBoxPackageAttributesFiles.Items.Add(item);
            }
        }
        
        private void listBoxPackageAttributesFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected item's text is the file name passed to the section, and the returned
            // content replaces the text box text on every selection change.
            var fileName = listBoxPackageAttributesFiles.SelectedItem.ToString();
            textBoxPackageAttributes.Text = packageManagerSection.GetPackageAttributesFileContent(fileName);
        }
    }
}
