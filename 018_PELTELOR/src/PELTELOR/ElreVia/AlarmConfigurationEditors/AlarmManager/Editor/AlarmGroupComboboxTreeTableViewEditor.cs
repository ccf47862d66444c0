/*
 * Combo editor for the alarm group column. SetAlarmGroupes builds one combo item per group and, in
 * parallel, a list of the item texts. GetIndexToSelect then finds an adapter's current group by
 * matching its name against those texts. The first equal text wins, the match is case-sensitive
 * and ordinal, and no match gives -1; for example, texts [A, B] and adapter name B select index 1.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Editor
{
	internal sealed class AlarmGroupComboboxTreeTableViewEditor : IconComboBoxTreeTableViewEditor
	{
		private List<string> _lstComboItems;

		internal AlarmGroupComboboxTreeTableViewEditor(List<IconComboBoxItem> comboBoxItems)
			: base(comboBoxItems)
		{ }

		internal void SetAlarmGroupes(IAlarmGroupObject[] alarmGroupes)
		{
			// The name list is reset on every call; a null array leaves Items as it was but
			// empties the list, so nothing can be selected until groups are set again.
			_lstComboItems = new List<string>();
			if (alarmGroupes != null)
			{
				Items = new IconComboBoxItem[alarmGroupes.Length];

				for (int n = 0; n < alarmGroupes.Length; n++)
				{
						IconComboBoxItem item = new IconComboBoxItem(
							alarmGroupes[n].MetaObject.Name,
							InstanceAlarmModel.DetermineIcon(),
						alarmGroupes[n]);
					Items[n] = item;
					_lstComboItems.Add(item.Text);
				}// end for
			}// end if
		}

		public override int GetIndexToSelect(object value)
		{
			int nIndexToSelect = -1;
			if ((value is IAlarmGroupAdapter)
				&& (_lstComboItems != null))
			{
				int i = 0;
				bool bFound = false;
				string sName = ((IAlarmGroupAdapter)value).Name;

				while (i < _lstComboItems.Count && (false == bFound))
				{
					if (sName.Equals(_lstComboItems[i]))
					{
						bFound = true;
						nIndexToSelect = i;
					}
					else
						i++;
				}// end while
			}
			return nIndexToSelect;
		}
	}
}
