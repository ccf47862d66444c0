/*
 * Builds the firmware selection page of the wizard. The constructor fills a tree grouped by
 * product family from the firmware provider. Selecting a node fills the connection box with that
 * firmware's download connections, and the static PersistDataByNext copies the selection into the
 * wizard entry. The static current field points at the most recently constructed control, so
 * PersistDataByNext always acts on that one instance, and a later construction replaces it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Services;
using Lanrovel.OSLoader.Contracts;

namespace Lanrovel.OSLoader
{
    /// <summary>
    /// The firmware selection page: the firmware the provider finds (in the module repository and
    /// the Firmware folder beside the program) by product family, and the download connections the
    /// selected one offers.
    /// </summary>
    internal class SelectFirmwareControl : UserControl
    {
        /// <summary>The control of the open wizard; FwTree persists through it.</summary>
        private static SelectFirmwareControl current;

        private readonly IMyWizardEntry entry;
        private readonly TreeView firmwareTree = new TreeView();
        private readonly ComboBox connectionBox = new ComboBox();
        /// <summary>
        /// Resolved before the constructor body runs; FillTree treats a null provider as nothing to
        /// show.
        /// </summary>
        private readonly IFirmwareProvider firmwareProvider = SystemManager.GetService<IFirmwareProvider>();

        public SelectFirmwareControl(IMyWizardEntry entry)
        {
            this.entry = entry;
            // Set before FillTree so the static PersistDataByNext can already reach this
            // instance's tree and box.
            current = this;
            this.Dock = DockStyle.Fill;
            this.firmwareTree.Dock = DockStyle.Fill;
            this.connectionBox.Dock = DockStyle.Bottom;
            this.connectionBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // Only firmware leaves carry an IFirmware in Tag; selecting a family node passes null,
            // which just empties the connection box.
            this.firmwareTree.AfterSelect += (sender, e) => this.ShowDownloadConnections(e.Node.Tag as IFirmware);
            this.Controls.Add(this.firmwareTree);
            this.Controls.Add(this.connectionBox);
            this.FillTree();
        }

        /// <summary>
        /// Hands the selected firmware and download connection to the page; without a selection
        /// the page keeps what it holds.
        /// </summary>
        public static void PersistDataByNext()
        {
            // Null when no control exists, nothing is selected or a family node is selected; a
            // family node is not a valid choice either.
            var firmware = current?.firmwareTree.SelectedNode?.Tag as IFirmware;
            if (firmware == null)
            {
                return;
            }

            current.entry.Firmware = firmware;
            // With no connection listed SelectedItem is null, so DownloadConnection becomes null
            // while Firmware is still replaced.
            current.entry.DownloadConnection = current.connectionBox.SelectedItem as string;
        }

        private void FillTree()
        {
            if (this.firmwareProvider == null)
            {
                return;
            }

            var folder = Path.GetDirectoryName(typeof(Main).Assembly.Location) ?? string.Empty;
            IEnumerable<IFirmware> firmwares;
            try
            {
                firmwares = this.firmwareProvider.GetFirmwareFiles(new[] { Path.Combine(folder, "Firmware") }, folder, null);
            }
            catch (Exception ex)
            {
                // A provider exception is logged and leaves the tree empty rather than failing the
                // page.
                EnvironmentInitialisation.LogFile?.WriteLogLineInternalError(0, ex.Message, 0);
                return;
            }

            // Firmware without a family goes under an empty-named node; GroupBy keeps families in
            // order of first appearance, so families A, B, A give nodes A then B, with two
            // firmware under A.
            foreach (var family in firmwares.GroupBy(fw => fw.ProductFamily ?? string.Empty))
            {
                var familyNode = this.firmwareTree.Nodes.Add(family.Key);
                foreach (var firmware in family)
                {
                    familyNode.Nodes.Add(new TreeNode(firmware.ProductName + " " + this.firmwareProvider.DisplayVersion(firmware)) { Tag = firmware });
                }
            }
        }

        private void ShowDownloadConnections(IFirmware firmware)
        {
            this.connectionBox.Items.Clear();
            if (firmware == null)
            {
                return;
            }

            string definition;
            // Connections are listed in the provider's order.
            foreach (var connection in this.firmwareProvider.GetDownloadCommunication(firmware, out definition))
            {
                this.connectionBox.Items.Add(connection);
            }

            if (this.connectionBox.Items.Count > 0)
            {
                // Preselecting the first connection means PersistDataByNext hands over a
                // connection even if the user never opens the box.
                this.connectionBox.SelectedIndex = 0;
            }

            // Does nothing while Main.Controller is not yet set.
            Main.Controller?.UpdateDevelopControls(firmware);
        }
    }
}
