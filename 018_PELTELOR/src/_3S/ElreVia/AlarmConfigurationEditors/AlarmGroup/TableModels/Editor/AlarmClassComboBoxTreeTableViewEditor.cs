/*
 * Combo box cell editor for choosing an alarm class. SetAlarmClasses fills the items and a
 * parallel list of their texts. GetIndexToSelect searches that list to preselect the entry
 * matching a cell's current alarm class by name.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor
{
	internal sealed class AlarmClassComboBoxTreeTableViewEditor : IconComboBoxTreeTableViewEditor
	{
		private List<String> _lstComboItems;

		internal AlarmClassComboBoxTreeTableViewEditor(List<IconComboBoxItem> comboBoxItems) : base(comboBoxItems)
		{
		}

		/// <summary>
		/// Namespaces are applied only when their list matches the classes one for one. An empty
		/// namespace leaves the plain name; for example, class A1 with namespace Lib becomes
		/// Lib.A1.
		/// </summary>
		internal void SetAlarmClasses(IAlarmClassObject[] alarmClasses, List<String> alarmClassNamespaces)
		{
			_lstComboItems = new List<String>();
			// The name list is reset even when alarmClasses is null, while Items then keeps its
			// previous contents.
			if (null != alarmClasses)
			{
				Items = new IconComboBoxItem[alarmClasses.Length];
				bool bNamespaceAvailable =
					null != alarmClassNamespaces &&
					alarmClasses.Length == alarmClassNamespaces.Count;
				for (int i = 0; i < alarmClasses.Length; i++)
				{
					string stQualifiedName = alarmClasses[i].MetaObject.Name;
					if (bNamespaceAvailable && !String.IsNullOrEmpty(alarmClassNamespaces[i]))
					{
						stQualifiedName = alarmClassNamespaces[i] + "." + stQualifiedName;
					}
					IconComboBoxItem cbItem = new IconComboBoxItem(
						stQualifiedName, AlarmTreeTableModel.DetermineIcon(alarmClasses[i]), alarmClasses[i]);
					Items[i] = cbItem;
					_lstComboItems.Add(cbItem.Text);
				}
			}
		}

		/// <summary>
		/// Exact, case-sensitive linear search returning the first match. It returns -1 for null or
		/// non-adapter values, or before SetAlarmClasses has run.
		/// </summary>
		public override int GetIndexToSelect(object value)
		{
			int nIndex = -1;
			if (null != value && value is IAlarmClassAdapter && null != _lstComboItems)
			{
				int i = 0;
				bool bFound = false;
				String stValue = ((IAlarmClassAdapter)value).Name;
				while (i < _lstComboItems.Count && false == bFound)
				{
					if (stValue.Equals(_lstComboItems[i]))
					{
						bFound = true;
						nIndex = i;
					}
					else
					{
						i++;
					}
				}
			}
			return nIndex;
		}
	}
}
