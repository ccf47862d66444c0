/*
 * Holds the editable list of license servers as flat root rows with a URL column and an Active
 * check-box column. It loads the active servers first and the inactive ones after them from
 * OptionsHelper, and keeps a blank row at the end for entering a new URL. SaveServers writes the
 * rows back as two lists. LicenseServerNode calls back into this model whenever a cell changes.
 */
using System;
using System.Collections.Generic;

namespace LicenseManager
{
	using PELTELOR.ElreVia.Controls.Controls;

	class LicenseServerModel : AbstractTreeTableModel
	{
		public LicenseServerModel()
		{
			this.UnderlyingModel.AddColumn("Server url", System.Windows.Forms.HorizontalAlignment.Left, new LicenseManagerTreeTableViewRenderer(), TextBoxTreeTableViewEditor.TextBox, true);
			this.UnderlyingModel.AddColumn("Active", System.Windows.Forms.HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);

			foreach (string stServerUrl in OptionsHelper.ActiveLicenseServer)
			{
				LicenseServerNode node = new LicenseServerNode(stServerUrl, true, this);
				this.UnderlyingModel.AddRootNode(node);
			}

			foreach (string stServerUrl in OptionsHelper.NotActiveLicenseServer)
			{
				LicenseServerNode node = new LicenseServerNode(stServerUrl, false, this);
				this.UnderlyingModel.AddRootNode(node);
			}

			// es wird auf jeden fall noch ein leeres node benötigt
			this.EnsureEmptyNode();
		}




		public void SaveServers()
		{
			List<string> lstActive = new List<string>();
			List<string> lstNotActive = new List<string>();
	
			// Rows are read in display order, so the stored order follows the table. A row whose
			// URL is null or empty, such as the trailing input row, is not saved.
			for (int i = 0; i < this.Sentinel.ChildCount; i++)
			{
				LicenseServerNode node = (LicenseServerNode)this.Sentinel.GetChild(i);
				
				if (string.IsNullOrEmpty(node.ServerUrl))
					continue;

				if(node.Active == false)
					lstNotActive.Add(node.ServerUrl);
				else
					lstActive.Add(node.ServerUrl);
			}
			OptionsHelper.ActiveLicenseServer = lstActive;
			OptionsHelper.NotActiveLicenseServer = lstNotActive;
		}

		/// <summary>
		/// Adds a blank inactive row when the table is empty or when the last row has a URL. If the
		/// last row is already blank, nothing is added, so repeated calls never stack blank rows.
		/// </summary>
		public void EnsureEmptyNode()
		{
			if (this.UnderlyingModel.Sentinel.ChildCount == 0)
			{
				LicenseServerNode emptyNode = new LicenseServerNode(string.Empty, false, this);
				this.UnderlyingModel.AddRootNode(emptyNode);
				return;
			}

			LicenseServerNode lastnode = this.UnderlyingModel.Sentinel.GetChild(this.UnderlyingModel.Sentinel.ChildCount - 1) as LicenseServerNode;
			if (lastnode != null && string.IsNullOrEmpty(lastnode.ServerUrl) == false)
			{
				LicenseServerNode emptyNode = new LicenseServerNode(string.Empty, false, this);
				this.UnderlyingModel.AddRootNode(emptyNode);
			}
		}


		public void RemoveNodes(LicenseServerNode[] nodes)
		{
			if (nodes == null)
				throw new ArgumentNullException("nodes");
			foreach(LicenseServerNode nodeRemove in nodes)
				this.UnderlyingModel.RemoveRootNode(nodeRemove);
			this.EnsureEmptyNode();
		}
	}
}
