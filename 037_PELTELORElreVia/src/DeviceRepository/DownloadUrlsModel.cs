/*
 * The table model behind the download-server settings page, with one root row per server URL and a
 * second column for whether the URL is active. It loads the servers and their active state from
 * DownloadServerHelper. SetUrl and RemoveUrls handle the view's edits and deletions, keeping one
 * blank row at the end for entering a new URL. SaveUrls and SaveDeactivatedUrls write the
 * non-blank rows back to OptionsHelper.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
    using PELTELOR.ElreVia.Controls.Collections;
    using PELTELOR.ElreVia.Controls.Controls;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    internal class DownloadUrlsModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Initializes a new instance of the DownloadUrlsModel class.
        /// </summary>
        public DownloadUrlsModel()
        {
            // Only allow editing the Device Repository if no security is used.
            bool allowedToEdit;
            // Secure mode locks the URL column and drops the blank entry row; the Active column
            // stays editable either way.
            if (DownloadServerHelper.IsUsingSecureServer())
            {
                allowedToEdit = false;
            }
            else
            {
                allowedToEdit = true;
            }

            // Install all the columns
            UnderlyingModel.AddColumn("Download Server", HorizontalAlignment.Left, new DownloadUrlLabelTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, allowedToEdit);
            // Column order matters: column 0 holds the URL and column 1 the check box, and the
            // option control sizes them 90/10.
            UnderlyingModel.AddColumn("Active", HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);

            // Blank entries are skipped; every other server becomes a row, unchecked when the
            // helper reports it inactive.
            IList<string> availableServers =  DownloadServerHelper.GetAvailableDevicesDownloadServers();

            for (int i = 0; i < availableServers.Count; ++i)
            {
                string server = availableServers[i];
                if (string.IsNullOrWhiteSpace(server))
                {
                    continue;
                }
                DownloadUrlNode node = new DownloadUrlNode(this, server);
                if (!DownloadServerHelper.IsServerActive(server))
                {
                    node.Activated = false;
                }
                UnderlyingModel.AddRootNode(node);
            }

            // The trailing blank row is how a new URL is typed in, so it is only added when
            // editing is allowed.
            if (allowedToEdit)
            {
                this.EnsureEmptyLine();
            }
        }

        /// <summary>
        /// Rows are saved in display order, and blank rows, including the trailing entry row, are
        /// left out.
        /// </summary>
        internal void SaveUrls() {
            ArrayList values = new ArrayList();
            for (int i = 0; i < Sentinel.ChildCount; ++i) {
                DownloadUrlNode node = (DownloadUrlNode)Sentinel.GetChild(i);
                if (!string.IsNullOrWhiteSpace(node.Url)) {
                    values.Add(node.Url);
                }
            }
            OptionsHelper.DevicesDownloadServers = values;
        }

        /// <summary>
        /// A URL already held by another row is not accepted: this row is blanked and unchecked.
        /// For example, entering "A" when another row holds "A" leaves this row empty.
        /// </summary>
        internal void SetUrl(DownloadUrlNode node, string stUrl)
        {
            if (!string.IsNullOrWhiteSpace(stUrl))
            {
                bool bUrlAlreadyExists = false;
                for (int i = 0; i < Sentinel.ChildCount; i++)
                {
                    DownloadUrlNode childNode = (DownloadUrlNode)Sentinel.GetChild(i);
                    if (stUrl == childNode.Url && node != childNode)
                    {
                        bUrlAlreadyExists = true;
                    }
                }
                node.Url = bUrlAlreadyExists ? string.Empty : stUrl;
                node.Activated = !bUrlAlreadyExists;
            }
            else
            {
                // Clearing a row's text deletes the row instead of keeping an empty entry.
                this.UnderlyingModel.RemoveRootNode(node);
            }

            this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));

            // Runs after every edit, so a URL typed into the blank row creates a new blank row
            // below it.
            this.EnsureEmptyLine();
        }

        /// <summary>
        /// Removes each given row, then restores the blank entry row if the last row was the one
        /// removed.
        /// </summary>
        internal void RemoveUrls(DownloadUrlNode[] nodes)
        {
            if (nodes == null)
            {
                throw new System.ArgumentNullException("nodes");
            }

            foreach (DownloadUrlNode n in nodes)
            {
                this.UnderlyingModel.RemoveRootNode(n);
            }
            this.EnsureEmptyLine();
        }

        private void EnsureEmptyLine()
        {
            int nCount = this.UnderlyingModel.Sentinel.ChildCount;
            // A blank row is added when there are no rows or the last row holds text. For example,
            // rows "A" and "B" gain a third, empty row; rows "A" and "" stay as they are.
            if (nCount == 0 || ((DownloadUrlNode)this.UnderlyingModel.Sentinel.GetChild(nCount - 1)).Url.Trim().Length > 0)
            {
                this.UnderlyingModel.AddRootNode(new DownloadUrlNode(this, string.Empty));
            }
        }

        /// <summary>
        /// Tells the view that this row changed so the check box is redrawn.
        /// </summary>
        internal void RaiseCheckedChanged(DownloadUrlNode node)
        {
            this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));
        }

        /// <summary>
        /// Writes only the non-blank URLs whose Active box is cleared; the helper reads this list
        /// back as inactive servers.
        /// </summary>
        internal void SaveDeactivatedUrls()
        {
            ArrayList values = new ArrayList();
            for (int i = 0; i < Sentinel.ChildCount; ++i)
            {
                DownloadUrlNode node = (DownloadUrlNode)Sentinel.GetChild(i);
                if (!string.IsNullOrWhiteSpace(node.Url) && !node.Activated)
                {
                    values.Add(node.Url);
                }
            }
            OptionsHelper.DevicesDownloadDisabledServers = values;
        }
    }
}
