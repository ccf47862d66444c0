/*
 * Adds trace control elements for a selected trace in the open visual editor. ExecuteBatch saves
 * the editor, reads the trace element's seven control members into a TraceControlVariables object
 * and opens TraceWizardView with it. On OK it takes the dialog's GenerationInfo collection and
 * builds actions from it: an interface change through VisualInterfaceModifier, and a possible
 * member assignment for each entry whose kind appears in the static map. It then creates new
 * elements: a row of toggles for the non-file entries, followed by the store and restore entries
 * with their filename text fields below. All of this runs under one compound undo action, and the
 * object is handed back to the object manager in a finally block.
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

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
	[TypeGuid("{F2CD205F-EB42-4261-A439-1EA69934332A}")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_trace_insert_elements_for_controlling_trace.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/visu_trace_wizard.htm")]
	public class TraceWizardCommand : AbstractWizardCommand, IStandardCommand
	{
		private static readonly string[] BATCH_COMMAND = new string[2] { "visual","tracewizard" };
		
		/// <summary>
		/// Member paths inside the trace element. Each one is read before the dialog and written
		/// after it through the map below. The five action paths end in a ..pVariable segment; the
		/// two filename paths do not.
		/// </summary>
		private const string TRACE_RESET_TRIGGER = "ControlVariables.pVarResetTrigger..pVariable";
		private const string TRACE_START_TRACE = "ControlVariables.pVarStartTrace..pVariable";
		private const string TRACE_STOP_TRACE = "ControlVariables.pVarStopTrace..pVariable";
		private const string TRACE_STORE_TRACE = "ControlVariables.saveConfiguration.pVarSaveTrace..pVariable";
		private const string TRACE_STORE_TRACE_FILENAME = "ControlVariables.saveConfiguration.pVarSaveTraceFilename";
		private const string TRACE_RESTORE_TRACE = "ControlVariables.loadConfiguration.pVarLoadTrace..pVariable";
		private const string TRACE_RESTORE_TRACE_FILENAME = "ControlVariables.loadConfiguration.pVarLoadTraceFilename";
		
		/// <summary>
		/// Maps each control variable kind to its member path. It is filled once by the static
		/// constructor and only read afterwards. Dictionary.Add throws on a duplicate key, so each
		/// kind can be added only once.
		/// </summary>
		private static Dictionary<TraceControlVariable, string> s_htControlVariable2VisualElemMember;

		static TraceWizardCommand()
		{
			s_htControlVariable2VisualElemMember = new Dictionary<TraceControlVariable, string>();
			
			s_htControlVariable2VisualElemMember.Add(TraceControlVariable.ResetTrigger, TRACE_RESET_TRIGGER);
			s_htControlVariable2VisualElemMember.Add(TraceControlVariable.Start, TRACE_START_TRACE);
			s_htControlVariable2VisualElemMember.Add(TraceControlVariable.Stop, TRACE_STOP_TRACE);
			s_htControlVariable2VisualElemMember.Add(TraceControlVariable.Store, TRACE_STORE_TRACE);
			s_htControlVariable2VisualElemMember.Add(TraceControlVariable.StoreFilename, TRACE_STORE_TRACE_FILENAME);
			s_htControlVariable2VisualElemMember.Add(TraceControlVariable.Restore, TRACE_RESTORE_TRACE);
			s_htControlVariable2VisualElemMember.Add(TraceControlVariable.RestoreFilename, TRACE_RESTORE_TRACE_FILENAME);
		}
		
		#region IUICommand Members
		public string ToolTipText
		{
			get
			{
				return Name;
			}
		}

		/// <summary>
		/// Uses the same gating as ExecuteBatch: an open editor with a trace selected.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			VisualEditor currentlyOpenVisualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if(currentlyOpenVisualEditor == null)
			{
				return false;
			}
			return currentlyOpenVisualEditor.CurrentlySelectedTrace != null;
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
				return Strings.TraceWizard_Name;
			}
		}

		/// <summary>
		/// The arguments array is not read.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			VisualEditor currentlyOpenVisualEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if(currentlyOpenVisualEditor == null)
			{
				return;
			}
			currentlyOpenVisualEditor.Save(true);
			
			IMetaObject object2Change		= null;
			bool		bObjectHasBeenSet	= false;
			try
			{
				object2Change = currentlyOpenVisualEditor.GetObjectToModify();
				IVisualElem8 activeTraceElement = currentlyOpenVisualEditor.CurrentlySelectedTrace;
				if(currentlyOpenVisualEditor != null && activeTraceElement != null)
				{
					// The current member values are handed to the dialog, whose controller is
					// initialised with them.
					TraceControlVariables controlVariables = new TraceControlVariables();
					controlVariables.m_stResetTrigger = GetVisualElemMemberStringValue(activeTraceElement, TRACE_RESET_TRIGGER);
					controlVariables.m_stStart = GetVisualElemMemberStringValue(activeTraceElement, TRACE_START_TRACE);
					controlVariables.m_stStop = GetVisualElemMemberStringValue(activeTraceElement, TRACE_STOP_TRACE);
					controlVariables.m_stStore = GetVisualElemMemberStringValue(activeTraceElement, TRACE_STORE_TRACE);
					controlVariables.m_stStoreFilename = GetVisualElemMemberStringValue(activeTraceElement, TRACE_STORE_TRACE_FILENAME);
					controlVariables.m_stRestore = GetVisualElemMemberStringValue(activeTraceElement, TRACE_RESTORE_TRACE);
					controlVariables.m_stRestoreFilename = GetVisualElemMemberStringValue(activeTraceElement, TRACE_RESTORE_TRACE_FILENAME);
					
					TraceWizardView dialog = new TraceWizardView(controlVariables);
					DialogResult result = dialog.ShowDialog(currentlyOpenVisualEditor);
					// GenerationInfo is read before Dispose even on cancel, and it is used only on
					// OK. It is set by the OK button's click handler.
					ICollection<TraceControlVariableGenerationInfo> generationInfo = dialog.GenerationInfo;
					dialog.Dispose();
					
					if(DialogResult.OK == result)
					{
						#region create undo actions and declare all variables inside the visual interface
						IUndoManager undoManager = currentlyOpenVisualEditor.UndoManager;
						try
						{
							if(undoManager != null)
							{
								undoManager.BeginCompoundAction("AlarmTableWizard");
							}
							List<IUndoableAction> executionActions = new List<IUndoableAction>();
							
							if(object2Change != null)
							{
								#region Declare variables in visual interface
								IVisualObject vo = (IVisualObject)object2Change.Object;
								VisualInterfaceModifier interfaceModifier = new VisualInterfaceModifier(vo, generationInfo);
								executionActions.Add(new VisualInterfaceModificationAction(currentlyOpenVisualEditor, vo.Interface.Text, interfaceModifier.Interface));
								#endregion
							}
							
							int traceElemId = currentlyOpenVisualEditor.FindElementId(activeTraceElement);
							// Entries whose kind has no map entry get no assignment action, but
							// they are still declared and still get elements.
							foreach(TraceControlVariableGenerationInfo info in generationInfo)
							{
								string stVisualElemMember = null;
								if(s_htControlVariable2VisualElemMember.TryGetValue(info.m_ControlVariable, out stVisualElemMember))
								{
									AddActionIfNeeded(currentlyOpenVisualEditor, executionActions, traceElemId, stVisualElemMember, info.m_stVariable);
								}
							}
							#endregion create undo actions and declare all variables inside the visual interface
							
							#region create new boolean toggeling visual elements
							short iXPos		= GetVisualElemMemberShortValue(activeTraceElement, "m_StaticPosition.iX");
							short iYPos		= GetVisualElemMemberShortValue(activeTraceElement, "m_StaticPosition.iY");
							short iHeight	= GetVisualElemMemberShortValue(activeTraceElement, "m_StaticPosition.iHeight");
							
							short iXOffset = 0;
							short iYOffset = 0;
							GetFirstElementOffset(currentlyOpenVisualEditor, iXPos, iYPos, iHeight, 10, out iXOffset, out iYOffset);
							
							iYPos = (short)(iYPos + iHeight + iYOffset);
							// Remembers where the first button starts, so the Store and Restore
							// buttons can begin their rows at this x.
							short iXFirstPathElemPos = (short)(iXPos + iXOffset);
							
							// Only when at least one toggle was placed does the file group move
							// down 40. With no toggles, the file group takes the toggle row's y.
							bool bToggleElementCreated = false;							
							#region create toggle visual elements for all non file select variables
							foreach(TraceControlVariableGenerationInfo info in generationInfo)
							{
								if(IsPathRelatedControlVariable(info.m_ControlVariable) == false)
								{
									// iXOffset is added before every call here, not only the
									// first. Each returned x feeds the next call, so the offset is
									// part of every gap.
									iXPos = CreateBoolTogglingVisualElement(info.m_visuElement.IECTypeName, info.m_stElementText, info.m_stVariable, (short)(iXPos + iXOffset), iYPos, currentlyOpenVisualEditor);
									bToggleElementCreated = true;
								}
							}
							#endregion create toggle visual elements for all non file select variables
							
							#region create visual elements for the storing and restoring actions
							if(bToggleElementCreated)
							{
								iYPos += 40;
							}
							// Placement follows the collection's order. For Store, StoreFilename,
							// Restore, RestoreFilename with the toggle row at y 310, the first
							// pair goes at y 350 and the second at 390. Each filename field moves
							// y down by 40.
							foreach(TraceControlVariableGenerationInfo info in generationInfo)
							{
								if(IsPathRelatedControlVariable(info.m_ControlVariable))
								{
									if(TraceControlVariable.Store == info.m_ControlVariable || TraceControlVariable.Restore == info.m_ControlVariable)
									{
										iXPos = CreateBoolTogglingVisualElement(info.m_visuElement.IECTypeName, info.m_stElementText, info.m_stVariable, iXFirstPathElemPos, iYPos, currentlyOpenVisualEditor);
									}
									else
									{
										iXPos = CreateTextVisualElement(info.m_visuElement.IECTypeName, info.m_stVariable, iXPos, iYPos, currentlyOpenVisualEditor);
										iYPos += 40;
									}
								}
							}
							
							#endregion create visual elements for the storing and restoring actions
							#endregion create new boolean toggeling visual elements
							
							// The flag is set before PerformUndoActions, so the finally block
							// reports a change and refreshes the editor even if performing the
							// actions throws.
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
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.TraceWizardSmall.ico");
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
		/// Store, Restore and their filename kinds form the file group placed below the toggle row;
		/// every other kind becomes a toggle.
		/// </summary>
		private bool IsPathRelatedControlVariable(TraceControlVariable controlVariable)
		{
			return	TraceControlVariable.Store == controlVariable ||
					TraceControlVariable.StoreFilename == controlVariable ||
					TraceControlVariable.Restore == controlVariable ||
					TraceControlVariable.RestoreFilename == controlVariable;
		}
	}
}
