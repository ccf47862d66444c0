using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels.Editor
{
	/// <summary>
	/// Editor for a combobox with observation types. It will show all supported observationtypes of 
	/// APEnvironment.ObservationTypeFactory
	/// </summary>
	internal sealed class ObservationTypeComboBoxTreeTableViewEditor : IconComboBoxTreeTableViewEditor
	{
		/// <summary>
		/// Names in the same order as Items so GetIndexToSelect returns a valid item index.
		/// </summary>
		private String[] _stComboItems;

		internal ObservationTypeComboBoxTreeTableViewEditor() : base(new List<IconComboBoxItem>())
		{
		}

		public override Control BeginEdit(object value, Rectangle bounds, Color backColor, Color foreColor, Font font, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// The supported types are fetched on every edit so the list reflects the factory at
			// that moment.
			IObservationType[] currentObservationTypes = APEnvironment.CreateObservationTypeFactory().SupportedInstances;
			_stComboItems = new String[currentObservationTypes.Length];
			List<IconComboBoxItem> lst = new List<IconComboBoxItem>();
			for (int i = 0; i < currentObservationTypes.Length; i++)
			{
				// Make sure you specify the tag to return the complete ObservationType on AcceptEdit
				lst.Add(new IconComboBoxItem(((IConfigurable)currentObservationTypes[i]).Name, AlarmTreeTableModel.DetermineIcon(currentObservationTypes[i]), currentObservationTypes[i]));
				_stComboItems[i] = ((IConfigurable)currentObservationTypes[i]).Name;
			}
			Items = lst.ToArray();
			return base.BeginEdit(value, bounds, backColor, foreColor, font, nColumnIndex, cImmediate, ref bEditComplete);
		}

		/// <summary>
		/// Enable autoselection of the registered observation types.
		/// </summary>
		/// <param name="value">The value that shall be displayed</param>
		public override int GetIndexToSelect(object value)
		{
			int nIndex = -1;
			if (null != value && value is IObservationType)
			{
				int i = 0;
				bool bFound = false;
				String stValue = ((IConfigurable)value).Name;
				// Relies on BeginEdit having filled _stComboItems before selection is requested.
				while (i < _stComboItems.Length && false == bFound)
				{
					// Types match by name, not by reference, so an equal-named new instance is
					// still selected.
					if (stValue.Equals(_stComboItems[i]))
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
