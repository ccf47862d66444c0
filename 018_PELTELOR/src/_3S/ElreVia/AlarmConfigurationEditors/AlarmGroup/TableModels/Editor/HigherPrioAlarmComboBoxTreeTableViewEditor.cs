using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor
{
	/// <summary>
	/// Editor for choosing a higher-priority alarm; it leaves out candidates that would form a
	/// reference cycle.
	/// </summary>
	internal sealed class HigherPrioAlarmComboBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		private AlarmTreeTableModel _tableModel;


		internal HigherPrioAlarmComboBoxTreeTableViewEditor(AlarmTreeTableModel tableModel)
		{
			_tableModel = tableModel;
		}


		private void _cb_DropDown(object sender, EventArgs e)
		{
			TabularComboBox cb = (TabularComboBox)sender;
			// Drop-down width is icon space, widest ID, a separator gap, widest details and a
			// right margin; e.g. IDs 60 and details 100 give 204.
			cb.DropDownWidth = 20
				+ cb.GetMaxWithID(cb.Font)
				+ 4
				+ cb.GetMaxWithDetails(cb.Font)
				+ 20;
		}

		/// <summary>
		/// Follows the chain of higher-priority references from stID and reports whether it reaches
		/// stReferenceID, including stID itself.
		/// </summary>
		private bool HasReferenceTo(Dictionary<string, string> references, string stID, string stReferenceID)
		{
			if (String.IsNullOrEmpty(stID))
			{
				return false;
			}
			if (stID.Equals(stReferenceID))
			{
				return true;
			}
			String stCurrent;
			// Assumes the existing references hold no cycle; a cycle not containing stReferenceID
			// would keep this loop running.
			while (references.TryGetValue(stID, out stCurrent))
			{
				if (stCurrent.Equals(stReferenceID))
				{
					return true;
				}
				stID = stCurrent;
			}
			return false;
		}

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (null != node)
			{
				// Column 0 holds the alarm ID of the edited row.
				String stCurrent = node.CellValues[nColumnIndex] as String;
				String stID = node.CellValues[0] as String;
				// Starts at -1 because the empty entry added first takes index 0, so the first
				// alarm becomes index 0 + 1 only after the pre-increment; nCount counts alarms,
				// not items.
				int nCount = -1;
				int nSelect = -1;
				AlarmTreeTableNode[] nodes = _tableModel.Nodes;
				TabularComboBox cb = new TabularComboBox();
				cb.DropDownStyle = ComboBoxStyle.DropDownList;
				cb.DropDown += new EventHandler(_cb_DropDown);
				cb.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 8, System.Drawing.FontStyle.Regular);
				if (null != nodes)
				{
					Dictionary<string, string> dicReferences = new Dictionary<string,string>();
					for (int i = 0; i < nodes.Length; i++)
					{
						IAlarm alarm = nodes[i].Alarm;
						if (null != alarm)
						{
							if (!String.IsNullOrEmpty(alarm.HigherPrioAlarm))
							{
								// Add throws on a duplicate alarm ID.
								dicReferences.Add(alarm.ID, alarm.HigherPrioAlarm);
							}
						}
					}
					// Empty first entry lets the user clear the reference; its null tag makes
					// AcceptEdit return null.
					cb.Items.Add(new IconComboBoxItem(String.Empty, null, null));
					for (int i = 0; i < nodes.Length; i++)
					{
						if (node.Equals(nodes[i]))
						{
							continue;
						}
						IAlarm alarm = nodes[i].Alarm;
						if (null != alarm)
						{
							// Skips alarms that already point, directly or indirectly, to the
							// edited alarm, since choosing one would close a cycle.
							if (HasReferenceTo(dicReferences, alarm.ID, stID))
							{
								continue;
							}
							Icon icon = AlarmTreeTableModel.DetermineIcon(alarm.ObservationType);
							IconComboBoxItem item = new IconComboBoxItem(alarm.ID, icon, alarm);
							nCount++;
							cb.Items.Add(item);
							if (!String.IsNullOrEmpty(stCurrent) && stCurrent.Equals(alarm.ID))
							{
								nSelect = nCount;
							}
						}
					}
				}
				TreeTableView tableView = node.View;
				if (null != tableView)
				{
					cb.BackColor = tableView.BackColor;
					cb.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.InplaceEditAnchor);
					// Replaces the monospace font set above whenever a view exists.
					cb.Font = tableView.Font;
					cb.ForeColor = tableView.ForeColor;
					cb.IntegralHeight = true;
					if (0 <= nSelect)
					{
						cb.SelectedIndex = nSelect;
					}
				}
				return cb;
			}
			return null;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			object ret = null;
			if (control is ComboBox)
			{
				ComboBox cb = (ComboBox)control;
				if (cb.SelectedItem is IconComboBoxItem)
				{
					// Returns the IAlarm itself rather than its ID.
					ret = ((IconComboBoxItem)cb.SelectedItem).Tag;
				}
			}
			return ret;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}
}
