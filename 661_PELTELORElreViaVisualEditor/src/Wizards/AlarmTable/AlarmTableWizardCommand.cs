/*
 * Adds control buttons for a selected alarm table in the open visual editor. The command is
 * visible only when an editor is open and has an alarm table selected. ExecuteBatch saves the
 * editor, reads four member strings from the table and passes them to AlarmTableWizardView. If the
 * user confirms, it builds undoable actions: one that replaces the visual's interface text with
 * text built by VisualInterfaceModifier, plus member assignments on the table element. It also
 * places four toggle elements in a row below the table. All of this runs inside one compound undo
 * action, and the object taken for modification is handed back to the object manager in a finally
 * block.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
	[TypeGuid("{31468817-3CF4-4002-8383-A935452D6A05}")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_insert_elements_for_acknowledging_alarms.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/Insert_elements_for_acknowledging_alarms.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/Insert_elements_for_acknowledging_alarms.htm")]
	[AssociatedOnlineHelpTopic("core.visualcommands.visualcommands.chm::/Insert_elements_for_acknowledging_alarms.htm")]
	public class AlarmTableWizardCommand : AbstractWizardCommand, IStandardCommand
	{
		/// <summary>
		/// Returned as is by BatchCommand, so every caller shares this same array instance.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[2] { "visual","alarmtablewizard" };
		
		/// <summary>
		/// Dotted member paths inside the alarm table element. Each one is read to seed the dialog
		/// and is later the target of an assignment action.
		/// </summary>
		private const string ALARMTABLE_ACK_SELECTED_VARIABLE = "m_AcknowledgementConfiguration.pAcknowledgeSelectedVariable";
		private const string ALARMTABLE_ACK_ALL_VISIBLE_VARIABLE = "m_AcknowledgementConfiguration.pAcknowledgeAllVisibleVariable";
		private const string ALARMTABLE_HISTORY_VARIABLE = "m_AcknowledgementConfiguration.pHistoryVariable";
		private const string ALARMTABLE_FREEZE_SCROLL_POS_VARIABLE = "m_AcknowledgementConfiguration.pFreezeScrollPosVariable";

		#region IUICommand Members
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Checks the same two conditions that gate ExecuteBatch: an open editor and a selected
		/// alarm table.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			VisualEditor currentlyOpenVisualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if(currentlyOpenVisualEditor == null)
			{
				return false;
			}
			return currentlyOpenVisualEditor.CurrentlySelectedAlarmTable != null;
		}
		#endregion

		#region IStandardCommand Members
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return ToolTipText;
			}
		}

		public string Name
		{
			get
			{
				return Strings.AlarmTableWizard_Name;
			}
		}

		/// <summary>
		/// The arguments array is not read; all input comes from the current selection and from the
		/// dialog.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			VisualEditor currentlyOpenVisualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if(currentlyOpenVisualEditor == null)
			{
				return;
			}
			// The save happens before the try block, so it takes place even when the user then
			// cancels the dialog.
			currentlyOpenVisualEditor.Save(true);
			
			IMetaObject object2Change		= null;
			// Becomes true only after all actions are built. It tells SetObject whether the object
			// changed and decides whether the editor is refreshed.
			bool		bObjectHasBeenSet	= false;
			try
			{
				object2Change = currentlyOpenVisualEditor.GetObjectToModify();
				IVisualElem8 activeAlarmTableElement = currentlyOpenVisualEditor.CurrentlySelectedAlarmTable;
				if(currentlyOpenVisualEditor != null && activeAlarmTableElement != null)
				{
					string stAckSelectedVariable = GetVisualElemMemberStringValue(activeAlarmTableElement, ALARMTABLE_ACK_SELECTED_VARIABLE);
					string stAckAllVisibleVariable = GetVisualElemMemberStringValue(activeAlarmTableElement, ALARMTABLE_ACK_ALL_VISIBLE_VARIABLE);
					string stHistoryVariable = GetVisualElemMemberStringValue(activeAlarmTableElement, ALARMTABLE_HISTORY_VARIABLE);
					string stFreezeScrollPosVariable = GetVisualElemMemberStringValue(activeAlarmTableElement, ALARMTABLE_FREEZE_SCROLL_POS_VARIABLE);
					
					AlarmTableWizardView dialog = new AlarmTableWizardView(currentlyOpenVisualEditor.CurrentVisualObject, stAckSelectedVariable, stAckAllVisibleVariable, stHistoryVariable, stFreezeScrollPosVariable);
					// The dialog's values are read back before Dispose even on cancel, but they
					// are used only when the result is OK.
					DialogResult result = dialog.ShowDialog(currentlyOpenVisualEditor);
					string stVisuElementTypeName = dialog.VisuElementTypeName;
					stAckSelectedVariable = dialog.AcknowledgeSelectedVariable;
					stAckAllVisibleVariable = dialog.AcknowledgeAllVisibleVariable;
					stHistoryVariable = dialog.HistoryVariable;
					stFreezeScrollPosVariable = dialog.FreezeScrolingPosVariable;
					dialog.Dispose();
					
					if(DialogResult.OK == result)
					{
						#region create undo actions and declare all variables inside the visual interface
						// BeginCompoundAction and EndCompoundAction group the wizard's work under
						// one named compound action. The inner finally keeps the pair balanced if
						// anything throws in between.
						IUndoManager undoManager = currentlyOpenVisualEditor.UndoManager;
						try
						{
							if(undoManager != null)
							{
								undoManager.BeginCompoundAction("AlarmTableWizard");
							}
							List<IUndoableAction> executionActions = new List<IUndoableAction>();
							
							// Without an object to modify, no interface action is added, but the
							// member assignments and new elements are still produced.
							if(object2Change != null)
							{
								#region Declare variables in visual interface
								IVisualObject vo = (IVisualObject)object2Change.Object;
								VisualInterfaceModifier interfaceModifier = new VisualInterfaceModifier(vo, stAckSelectedVariable, stAckAllVisibleVariable, stHistoryVariable, stFreezeScrollPosVariable);
								// The action is given both the current interface text and the text
								// produced by the modifier.
								executionActions.Add(new VisualInterfaceModificationAction(currentlyOpenVisualEditor, vo.Interface.Text, interfaceModifier.Interface));
								#endregion
							}
							
							// Each assignment action identifies the table by this element id
							// rather than by the element reference.
							int alarmTableElemId = currentlyOpenVisualEditor.FindElementId(activeAlarmTableElement);
							AddActionIfNeeded(currentlyOpenVisualEditor, executionActions, alarmTableElemId, ALARMTABLE_ACK_SELECTED_VARIABLE, stAckSelectedVariable);
							AddActionIfNeeded(currentlyOpenVisualEditor, executionActions, alarmTableElemId, ALARMTABLE_ACK_ALL_VISIBLE_VARIABLE, stAckAllVisibleVariable);
							AddActionIfNeeded(currentlyOpenVisualEditor, executionActions, alarmTableElemId, ALARMTABLE_HISTORY_VARIABLE, stHistoryVariable);
							AddActionIfNeeded(currentlyOpenVisualEditor, executionActions, alarmTableElemId, ALARMTABLE_FREEZE_SCROLL_POS_VARIABLE, stFreezeScrollPosVariable);
							#endregion
							
							#region create new boolean toggeling visual elements
							short iXPos		= GetVisualElemMemberShortValue(activeAlarmTableElement, "m_StaticPosition.iX");
							short iYPos		= GetVisualElemMemberShortValue(activeAlarmTableElement, "m_StaticPosition.iY");
							short iHeight	= GetVisualElemMemberShortValue(activeAlarmTableElement, "m_StaticPosition.iHeight");
							
							short iXOffset = 0;
							short iYOffset = 0;
							// Computes the offset of the first new element from the table's
							// position and height; the literal 10 is passed through unchanged.
							GetFirstElementOffset(currentlyOpenVisualEditor, iXPos, iYPos, iHeight, 10, out iXOffset, out iYOffset);
							
							// The button row starts below the table. With iY 100, height 200 and a
							// y offset of 10, the buttons go at y 310. The short cast wraps if the
							// sum passes 32767.
							iYPos = (short)(iYPos + iHeight + iYOffset);
							
							#region ack selected
							// Only the first button gets iXOffset added. Each call returns the x
							// at which the next element starts, so the four buttons line up left
							// to right in this order.
							iXPos = CreateBoolTogglingVisualElement(stVisuElementTypeName, GetElementText(AlarmTableAction.AcknowledgeSelected), stAckSelectedVariable, (short)(iXPos+iXOffset), iYPos, currentlyOpenVisualEditor);
							#endregion ack selected
							
							#region ack all visible
							iXPos = CreateBoolTogglingVisualElement(stVisuElementTypeName, GetElementText(AlarmTableAction.AcknowledgeAllVisible), stAckAllVisibleVariable, iXPos, iYPos, currentlyOpenVisualEditor);
							#endregion ack all visible
							
							#region history
							iXPos = CreateBoolTogglingVisualElement(stVisuElementTypeName, GetElementText(AlarmTableAction.History), stHistoryVariable, iXPos, iYPos, currentlyOpenVisualEditor);
							#endregion history
							
							#region freeze scroll pos
							iXPos = CreateBoolTogglingVisualElement(stVisuElementTypeName, GetElementText(AlarmTableAction.FreezeScrollingPosition), stFreezeScrollPosVariable, iXPos, iYPos, currentlyOpenVisualEditor);
							#endregion
							#endregion create new boolean toggeling visual elements

							// The flag is set before PerformUndoActions. If performing the actions
							// throws, the outer finally still reports the object as changed and
							// refreshes the editor.
							bObjectHasBeenSet = true;
							currentlyOpenVisualEditor.PerformUndoActions(executionActions, true);
						}
						finally
						{
							if(undoManager != null)
							{
								undoManager.EndCompoundAction();
							}
						}
					}
				}
			}
			finally
			{
				if(object2Change != null)
				{
					// Runs whenever an object was obtained, including after a cancel, and passes
					// along whether the wizard finished.
					APEnvironment.ObjectMgr.SetObject(object2Change, bObjectHasBeenSet, null);
				}
				if(bObjectHasBeenSet)
				{
					currentlyOpenVisualEditor.UpdateAndInvalidate();
				}
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.AlarmTableWizardSmall.ico");
			}
		}

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
		#endregion

		/// <summary>
		/// Hard-coded button captions for the four actions. Any other value gets a placeholder of
		/// three question marks.
		/// </summary>
		private string GetElementText(AlarmTableAction action)
		{
			string stText = null;
			switch(action)
			{
				case AlarmTableAction.AcknowledgeSelected:
					stText = "ACK selected";
					break;
				case AlarmTableAction.AcknowledgeAllVisible:
					stText = "ACK all visible";
					break;
				case AlarmTableAction.History:
					stText = "History";
					break;
				case AlarmTableAction.FreezeScrollingPosition:
					stText = "Freeze Scrl Pos";
					break;
				default:
					stText = "???";
					break;
			}
			return stText;
		}
	}
}
