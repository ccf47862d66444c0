/*
 * Lets the user pick one export format for a set of tree nodes. Init has the adapter fill the
 * second column of a key table, enables each radio button whose key came back "true", checks the
 * first enabled one and stores the nodes. OK maps the checked button back to its key and starts
 * the export with those nodes, so Init must run first.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.EasyExportImport
{
	public partial class LanrovelExportDlg : Form
	{
		public LanrovelExportDlg()
		{
			InitializeComponent();
		}

		public void Init(ISVNode[] treeNodes)
		{
			string[,] enabledOptions =
			{
				{ "lda", null }, 
				{ "lfl", null }, 
				{ "par", null },
				{ "devdesc", null },
				{ "etc", null },
				{ "ui", null },
				{ "can", null }
			};

			// Entries left null or set to anything but "true" disable their button.
			APEnvironment.LanrovelLesAdapter.InitEasyExportHelper(enabledOptions, treeNodes, null);

			rbLda.Enabled = enabledOptions[0, 1] == "true";
			rbLfl.Enabled = enabledOptions[1, 1] == "true";
			rbParameter.Enabled = enabledOptions[2, 1] == "true";
			rbLpk.Enabled = enabledOptions[3, 1] == "true";
			rbEsi.Enabled = enabledOptions[4, 1] == "true";
			rbUiDesigner.Enabled = enabledOptions[5, 1] == "true";
			rbEds.Enabled = enabledOptions[6, 1] == "true";

			SelectFirstEnabledOption();
			nodes = treeNodes;
		}


		void btOk_Click(object sender, EventArgs e)
		{
			string[] exportParameters =
			{
				"CalledByUi",
				"DevGUID",
				string.Empty, // export type
				string.Empty
			};

			// If no button is checked, the export key at index 2 stays empty.
			if (rbParameter.Checked)
			{
				exportParameters[2] = "par";
			}
			else if (rbLpk.Checked)
			{
				exportParameters[2] = "devdesc";
			}
			else if (rbLda.Checked)
			{
				exportParameters[2] = "lda";
			}
			else if (rbLfl.Checked)
			{
				exportParameters[2] = "lfl";
			}
			else if (rbEsi.Checked)
			{
				exportParameters[2] = "etc";
			}
			else if (rbEds.Checked)
			{
				exportParameters[2] = "can";
			}
			else if (rbUiDesigner.Checked)
			{
				exportParameters[2] = "ui";
			}

			APEnvironment.LanrovelLesAdapter.StartEasyExport(exportParameters, nodes);
		}

		void SelectFirstEnabledOption()
		{
			// Buttons are tried in enabledOptions row order; if none is enabled, none is checked.
			foreach (var rb in new[] { rbLda, rbLfl, rbParameter, rbLpk, rbEsi, rbUiDesigner, rbEds })
			{
				if (rb.Enabled)
				{
					rb.Checked = true;
					return;
				}
			}
		}
	}
}
