using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Editor
{
	/// <summary>
	/// Combo box editor for the template column. Its items are rebuilt from the edited node each
	/// time editing begins.
	/// </summary>
	internal sealed class AlarmGroupTemplateComboboxTreeTableViewEditor : IconComboBoxTreeTableViewEditor
	{
		private List<IconComboBoxItem> _lstToUse;

		/// <summary>
		/// Constructor for a combobox editor. The combobox editing model needs a basic combo item collection 
		/// at initial time
		/// </summary>
		internal AlarmGroupTemplateComboboxTreeTableViewEditor()
			: base(new List<IconComboBoxItem>())
		{ }

		public override Control BeginEdit( TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete )
		{
			InstanceAlarmNodeBase nodeAlarmInstance = node.View.GetModelNode(node) as InstanceAlarmNodeBase;
			//sets the combobox items from the optional alarm group templates of the node
			this._lstToUse = nodeAlarmInstance.GetAlarmGroupTemplateCollection();

			Items = _lstToUse.ToArray();
			return base.BeginEdit (node, nColumnIndex, cImmediate, ref bEditComplete);
		}

		public override int GetIndexToSelect(object value)
		{
			if ((value is IAlarmGroupTemplateAdapter)
				&& (_lstToUse != null))
			{
				int i = 0;
				// Templates are matched by object equality, not by name, so templates with the
				// same name in different namespaces stay distinct.
				IAlarmGroupTemplateObject agto = ((IAlarmGroupTemplateAdapter)value).AlarmGroupTemplateObject;
				if (agto != null)
				{
					while (i < _lstToUse.Count)
					{
						var item = (IAlarmGroupTemplateObject)_lstToUse[i].Tag;
						if (item != null && agto.Equals(item))
							return i;
						i++;
					}// end while
				}
			}
			return -1;
		}
	}
}
