/*
 * Builds the in-place editor control for a cell in the gateway configuration tree and turns the
 * edited control back into node data. BeginEdit reads the ConfigNodeData in the interface column
 * and, according to its editor kind, creates a checkbox, numeric spinner, combo box, editable
 * drop-down, IP address control or text box. The fill helpers take initial values and choices from
 * the node's current setting or from the default setting found through Helper, so they do nothing
 * useful until Helper.GatewayConfigForm is set. AcceptEdit copies the node data with the control's
 * value as the new setting. A static flag is raised by BeginEdit and cleared by AcceptEdit.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public class ConfigNodeEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// One shared instance; the class keeps no per-instance state, so every tree can use it.
		/// </summary>
		public static readonly ConfigNodeEditor Singleton = new ConfigNodeEditor();

		/// <summary>
		/// Static, so every user of the editor shares one flag; the public setter below lets
		/// outside code reset it as well.
		/// </summary>
		private static bool _bIsInEdit = false;

		
		public static bool IsInEditOperation
		{
			get { return _bIsInEdit; }
			set { _bIsInEdit = value; }
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// Cleared before the cast below, so the flag is already false even when building the
			// result throws.
			_bIsInEdit = false;
			// Builds a new ConfigNodeData rather than changing the old one, keeping every field
			// except the setting, which becomes control.Text, or the checked state for a checkbox.
			// A node without ConfigNodeData in the interface column throws here.
			var editData = node.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
			var checkBox = control as CheckBox;
			return new ConfigNodeData(editData.InterfaceType, editData.ConfigType, editData.ConfigEditor, editData.NetworkIcon,editData.ConfigString,editData.ID,checkBox != null ? (checkBox.Checked ? Strings.TRUE : Strings.FALSE) : control.Text);
		}

		/// <summary>
		/// Returns null, with the flag still set true, when the node carries no ConfigNodeData or
		/// its editor kind matches none of the branches below.
		/// </summary>
		public System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			_bIsInEdit = true;
			ConfigNodeData data = node.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;

			if (data != null)
			{
				// FillCheckBox places the checkbox over the setting column, not over nColumnIndex.
				if (data.ConfigEditor == GatewayConfigNodeEditorType.EditorCheckbox)
				{
					var editor = new CheckBox();
					FillCheckBox(editor, node);
					return editor;

				}
				else if (data.ConfigEditor == GatewayConfigNodeEditorType.EditorNumericalUpDown)
				{
					NumericUpDown editor = new NumericUpDown();
					FillNumericalUpDownValues(editor, node, nColumnIndex);
					return editor;
				}
				else if (data.ConfigEditor == GatewayConfigNodeEditorType.EditorEnum)
				{
					ComboBox editor = new System.Windows.Forms.ComboBox();
					FillEnumValues(editor, node, nColumnIndex);
					return editor;
				}
				else if (data.ConfigEditor == GatewayConfigNodeEditorType.EditorDropDown)
				{
					ComboBox editor = new System.Windows.Forms.ComboBox();
					FillEnumValues(editor, node, nColumnIndex);
					// Set after FillEnumValues because that method forces DropDownList; DropDown
					// lets the user type a value that is not in the list.
					editor.DropDownStyle = ComboBoxStyle.DropDown;
					return editor;
				}
				else if (data.ConfigEditor == GatewayConfigNodeEditorType.EditorIpAddress)
				{
					// Like the text box below, the control starts with the node's current setting
					// and carries the node data in Tag.
					return new IPAddressControl
					{
						BackColor = ((Control)node.View).BackColor,
						BorderStyle = BorderStyle.FixedSingle,
						Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Data),
						Font = ((Control)node.View).Font,
						ForeColor = ((Control)node.View).ForeColor,
						Text = data.Setting,
						Tag = data
					};  

				}
				else if (data.ConfigEditor == GatewayConfigNodeEditorType.EditorPlainText)
				{
					var textBox = new TextBox
					{
						BackColor = ((Control)node.View).BackColor,
						BorderStyle = BorderStyle.FixedSingle,
						Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Data),
						Font = ((Control)node.View).Font,
						ForeColor = ((Control)node.View).ForeColor,
						Text = data.Setting,
						TextAlign = HorizontalAlignment.Left,
						Tag = data
					};  

					// Selects the whole value so that typing replaces it rather than appending.
					textBox.SelectAll();
					return textBox;
				}					
				else
				{					
					return null;
				}
			}
			return null;
		}

		/// <summary>
		/// For a SettingDummy node the state comes from the default setting, but only when it has
		/// exactly one default value; Boolean.TryParse accepts "true" or "false" in any case, and
		/// anything else leaves the box unchecked. For a Setting node the node's own value is
		/// parsed the same way. Other node types leave the box unchecked.
		/// </summary>
		private void FillCheckBox(CheckBox box, TreeTableViewNode node)
		{
			if(box != null && node != null && Helper.GatewayConfigForm != null)
			{
				var data = node.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
				box.Bounds = node.GetBounds(Helper.COLUMN_SETTING, CellBoundsPortion.Data);

				if(data.ConfigType == ConfigNodeType.SettingDummy)
				{
					IGatewayConfigInterface jack = null;
					if (Helper.GatewayConfigForm.Interfaces.TryGetValue(data.InterfaceType, out jack))
					{
						GatewayDefaultConfigSetting setting = Helper.FindConfigBySettingName(jack.InterfaceType, data.ID);
						if (setting != null && setting.DefaultValues != null && setting.DefaultValues.Count == 1)
						{
							bool bValue = false;
							if (Boolean.TryParse(setting.DefaultValues[0], out bValue))
							{
								box.Checked = bValue;
							}
							else
							{
								box.Checked = false;
							}
						}
					}
				}
				else if(data.ConfigType == ConfigNodeType.Setting)
				{
					bool bValue = false;
					if (Boolean.TryParse(data.Setting, out bValue))
					{
						box.Checked = bValue;
					}
					else
					{
						box.Checked = false; // reset to default value
					}
				}
			}
		}

		/// <summary>
		/// Sets the spinner's range and start value from the default setting that matches the
		/// node's interface and ID. A value outside the range makes NumericUpDown throw; the catch
		/// below reports that through the message service instead of failing the edit.
		/// </summary>
		private void FillNumericalUpDownValues(NumericUpDown upDown, TreeTableViewNode node, int nColumnIndex)
		{
			
			if (node != null && upDown != null && Helper.GatewayConfigForm != null)
			{
				upDown.BackColor = ((Control)node.View).BackColor;
				upDown.BorderStyle = BorderStyle.FixedSingle;
				upDown.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Data);
				upDown.Font = ((Control)node.View).Font;
				upDown.ForeColor = ((Control)node.View).ForeColor;

				var data = node.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
				
				if(data == null)
				{
					return;
				}
				IGatewayConfigInterface jack = null;
				if (Helper.GatewayConfigForm.Interfaces.TryGetValue(data.InterfaceType, out jack))
				{
					GatewayDefaultConfigSetting setting = Helper.FindConfigBySettingName(jack.InterfaceType, data.ID);

					if (setting != null)
					{
						// Widening to the full Int32 range first means the later Minimum and
						// Maximum assignments are not clamped against the control's previous
						// range.
						upDown.Minimum = Int32.MinValue;
						upDown.Maximum = Int32.MaxValue;
						// Without custom values the number cannot be typed, only stepped with the
						// arrows.
						upDown.ReadOnly = !setting.AllowCustomUserValues;

						int nTemp = 0;
						try
						{
							// Explicit bounds win only when the maximum exceeds the minimum; both
							// start at 0, so unset bounds fall through to the default value list.
							// Example: ExplicitMinimum 1 and ExplicitMaximum 10 give the range 1
							// to 10.
							if((setting.ExplicitMaximum > setting.ExplicitMinimum))
							{
								upDown.Maximum = setting.ExplicitMaximum;
								upDown.Minimum = setting.ExplicitMinimum;
							}
							else
							{
								if (setting.DefaultValues != null)
								{
									// Two entries are read as minimum and maximum. An entry that
									// does not parse leaves that bound at the Int32 limit.
									if (setting.DefaultValues.Count == 2)
									{
										if (Int32.TryParse(setting.DefaultValues[0], out nTemp))
										{
											upDown.Minimum = nTemp;
										}
										if (Int32.TryParse(setting.DefaultValues[1], out nTemp))
										{
											upDown.Maximum = nTemp;
										}
									}
									// Three entries are read as minimum, start value and maximum;
									// the start value is applied only to a SettingDummy, which has
									// no user value yet.
									if (setting.DefaultValues.Count == 3)
									{

										if (Int32.TryParse(setting.DefaultValues[0], out nTemp))
										{
											upDown.Minimum = nTemp;
										}
										if (Int32.TryParse(setting.DefaultValues[2], out nTemp))
										{
											upDown.Maximum = nTemp;
										}
										if (Int32.TryParse(setting.DefaultValues[1], out nTemp)
											&& data.ConfigType == ConfigNodeType.SettingDummy)
										{
											upDown.Value = nTemp;
										}
									}
								}
							}

							// set the value in case of data.ID is not a SettingDummy, but a Setting. So set the original user value
							if (Int32.TryParse(data.Setting, out nTemp)
								&& data.ConfigType == ConfigNodeType.Setting)
							{
								// Applied after the range is set; for example, a stored "50"
								// against a range of 0 to 10 throws here and lands in the catch.
								upDown.Value = nTemp;
							}
						}
						catch(Exception ex)
						{
							((IMessageServiceWithKeys)APEnvironment.MessageService).Error(ex.Message, "Error_InvalidNumericalValue");
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills the combo box with one of three kinds of choices. For a MainNetDummy, these are
		/// interfaces that can serve as the main net. For a SettingDummy, they are settings not yet
		/// present. For a Setting, they are its default values with the current value selected. The
		/// Icon portion of the cell is used for the bounds.
		/// </summary>
		private void FillEnumValues(ComboBox comboBox, TreeTableViewNode node, int nColumnIndex)
		{
			if (node != null && comboBox != null && Helper.GatewayConfigForm != null)
			{
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				comboBox.BackColor = ((Control)node.View).BackColor;
				comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Icon);
				comboBox.Font = ((Control)node.View).Font;
				comboBox.ForeColor = ((Control)node.View).ForeColor;

				var data = node.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;

				if (data == null)
				{
					return;
				}				

				// TCP interfaces are offered only when no online router instance already uses a
				// TcpDrv main net, shared memory only while the form counts no shared-memory
				// driver, and other ICmpBlkDrv interfaces always.
				if (data.ConfigType == ConfigNodeType.MainNetDummy)
				{
					foreach(IGatewayConfigInterface jack in Helper.GatewayConfigForm.Interfaces.Values)
					{						
						if(typeof(TcpDrv).IsAssignableFrom(jack.GetType()))
						{
							bool bAlreadyTakeByEditedGateway = false;
							// Ok TCP is allowed, but maybe there is already a local ROUTER
							// running, which is using a TCP routing of type TcpDrv. Then we cannot add another
							// Main net routing of type TcpDrv.							
							foreach(CmpRouterInstance instance in Helper.GatewayController.OnlineRouterInstances)
							{
								if(instance.MainNet != null)
								{
									if(instance.MainNet.Driver != null)
									{
										if (typeof(TcpDrv).IsAssignableFrom(instance.MainNet.Driver.GetType()))
										{
											bAlreadyTakeByEditedGateway = true;
											break;
										}											
									}										
								}
							}
							if(!bAlreadyTakeByEditedGateway)
							{
								comboBox.Items.Add(jack.HumanReadableName);
							}							
						}
						else if(typeof(ShmDrv).IsAssignableFrom(jack.GetType()))
						{
							if(Helper.GatewayConfigForm.NumOfShmMemDrivers == 0)
							{
								// only one shmdrv is allowed
								comboBox.Items.Add(jack.HumanReadableName);
							}
						}
						else if(jack is ICmpBlkDrv)
						{
							// Before some checks we allowed every derived Interface from ICmpBlkDrv to be selectable
							// now we are trying to be more restricted.
							comboBox.Items.Add(jack.HumanReadableName);
						}
					}				
				}
				else if (data.ConfigType == ConfigNodeType.SettingDummy)
				{
					// Under a parent, the parent's interface lists the settings, and those whose
					// display name already equals a sibling node's ID are left out; a top-level
					// ROUTER dummy lists every router setting.
					if (node.Parent != null)
					{
						//If it's not the interface we need the name, because it's a setting that we need to copy
						var parentData = node.Parent.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
						if (parentData != null)
						{
							IGatewayConfigInterface jack = null;
							if (Helper.GatewayConfigForm.Interfaces.TryGetValue(parentData.InterfaceType, out jack))
							{
								foreach (var setting in jack.InterfaceSettingsAvailable)
								{
									bool bFound = false;
									foreach (TreeTableViewNode existingNode in node.Parent.Nodes)
									{
										var existingData = existingNode.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
										if (existingData.ID == setting.HumanReadableName)
										{
											bFound = true; // if setting is already taken, we drop				
											break;
										}
									}
									if (!bFound)
									{
										comboBox.Items.Add(setting.HumanReadableName);
									}
								}
							}
						}
					}
					else if(data.InterfaceType == GatewayConfigInterfaceType.ROUTER)
					{
						IGatewayConfigInterface jack = null;
						if (Helper.GatewayConfigForm.Interfaces.TryGetValue(GatewayConfigInterfaceType.ROUTER, out jack))
						{
							foreach(var setting in jack.InterfaceSettingsAvailable)
							{
								comboBox.Items.Add(setting.HumanReadableName);
							}
						}
					}

					// An empty list gets the Error_NothingToAdd entry, so the user sees a reason
					// instead of an empty drop-down.
					if(comboBox.Items != null)
					{
						// item is empty!
						if(comboBox.Items.Count == 0)
						{
							comboBox.Items.Add(Strings.Error_NothingToAdd);
						}
					}
				}
				// A separate if rather than else-if: MainNetDummy, SettingDummy and Interface
				// nodes fall to the else below, which preselects the first entry.
				if (data.ConfigType == ConfigNodeType.Setting)
				{
					IGatewayConfigInterface jack = null;
					if (Helper.GatewayConfigForm.Interfaces.TryGetValue(data.InterfaceType, out jack))
					{
						GatewayDefaultConfigSetting setting = Helper.FindConfigBySettingName(jack.InterfaceType, data.ID);

						string selectedString = string.Empty;
						if (setting != null)
						{
							// Example: with defaults "A" and "B", a current value "B" selects "B",
							// while a current value "C" is appended after them and selected.
							for (int i = 0; i < setting.DefaultValues.Count; i++)
							{
								comboBox.Items.Add(setting.DefaultValues[i]);

								if (setting.DefaultValues[i] == data.Setting)
								{
									selectedString = setting.DefaultValues[i];
								}
							}
							if (selectedString != string.Empty)
							{
								comboBox.SelectedItem = selectedString;
							}
							else
							{
								if (data.Setting != string.Empty)
								{
									comboBox.Items.Add(data.Setting);
									comboBox.SelectedItem = data.Setting;
								}
							}
						}
					}
				}
				else
				{
					// The first entry is preselected, so accepting without a change still yields a
					// value, such as the first available setting.
					if (comboBox.Items.Count > 0)
					{
						comboBox.SelectedItem = comboBox.Items[0];
					}
				}
			}
		}

		/// <summary>
		/// Answers false for every node and column.
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}
}
