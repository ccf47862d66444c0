/*
 * Holds one row of the alarm table: an alarm, or the empty row when the alarm is null. GetValue
 * maps a column index to a cell value. Fixed columns 0 to 5 go through a switch; the others are
 * resolved per alarm through its column lookup: minimum pending time, latch variables,
 * higher-priority alarm, message columns and off-delay time. IsEditable follows the same mapping.
 * SetValue never changes the alarm directly. It clones incoming IObject values and hands them to
 * the owning model, as RaiseAlarmAdded for the empty row or RaiseAlarmChanged otherwise. The row
 * index always comes from the model's sentinel node.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels
{
	/// <summary>
	/// Represents the data of an alarm.
	/// </summary>
	/// <remarks>
	/// If the attribut alarm is null, has the class the semantik of an empty node. In this case, in the
	/// AlarmTableModel will not saved a new NullObject and if SetValue is called, the owning model is 
	/// used to add a new alarm to the alarms.
	/// </remarks>
	internal sealed class AlarmTreeTableNode : AlarmObjectTreeTableNode, ITreeTableNode
	{
		/// <summary>
		/// Null marks the empty row; the Alarm property lets other code replace it later.
		/// </summary>
		private IAlarm _alarm = null;

		private AlarmTreeTableModel _owningModel = null;

		private IAlarmGroupObjectEditorModelListener _alarmGroupObjectEditorModelListener = null;

		internal AlarmTreeTableNode(AlarmTreeTableModel owningModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)			
		{
			Initialize(null, owningModel, alarmGroupObjectEditorModelListener);
		}

		internal AlarmTreeTableNode(IAlarm alarm, AlarmTreeTableModel owningModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base()
		{
			Initialize(alarm, owningModel, alarmGroupObjectEditorModelListener);
		}

		private void Initialize(IAlarm alarm, AlarmTreeTableModel owningModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener) 
		{
			_alarm = alarm;
			_owningModel = owningModel;
			_alarmGroupObjectEditorModelListener = alarmGroupObjectEditorModelListener;
		}

		/// <summary>
		/// Does nothing for alarms that do not implement IAlarm3.
		/// </summary>
		internal void SetMessageID(int iWhichMessage, string stID)
		{
			IAlarm3 alarm3 = _alarm as IAlarm3;
			if (alarm3 != null)
				alarm3.SetMessageID(iWhichMessage, stID);
		}


		// Added this accessor to make listening the alarm's data changes possible...
		internal IAlarm Alarm 
		{
			get 
			{
				return _alarm;
			}
			set 
			{
				_alarm = value;
			}
		}

		internal bool IsEmpty 
		{ 
			get 
			{
				return (null == _alarm);
			}
		}

		#region AlarmTableNode Members

		/// <summary>
		/// Delegates to the owning model's sentinel; SetValue passes this node to find its own row.
		/// </summary>
		public int GetIndex(ITreeTableNode node) 
		{
			return _owningModel.Sentinel.GetIndex(node);
		}

		public object GetValue(int nColumnIndex) 
		{
			// The empty string is the result for the empty row and for any column that no branch
			// below matches.
			object returnValue = string.Empty;
			if (null != _alarm) 
			{
				switch (nColumnIndex) 
				{
					case 0 :
						returnValue = _alarm.ID; 
						return returnValue;

					case 1 :
						returnValue = _alarm.ObservationType;
						return returnValue;

					case 2 :
						// Without an observation type, the detail column stays an empty string.
						if (null == _alarm.ObservationType) return returnValue; 
						returnValue = Common.Adapter.DefaultDetailAdapter.CreateInstance(_alarm.ObservationType);
						
						return returnValue;

					case 4 :
					{
						// Every path through the class column yields an IAlarmClassAdapter, which
						// is what the class renderer expects.
						if (_owningModel.ExistAlarmClasses) 
						{
							try 
							{
								IAlarmClassObject alarmClassObject = null;
								IAlarm4 alarm4 = _alarm as IAlarm4;
								if (alarm4 != null)
								{
									// IAlarm4 alarms resolve their class within the application
									// that contains the alarm group.
									Guid guidApplication = AlarmConfigurationEditors.Common.Utils.GetApplicationGuid(_owningModel.ProjectHandle, _owningModel.AlarmGroupObject);
									alarmClassObject = alarm4.GetAlarmClass2(_owningModel.ProjectHandle, guidApplication);
								}
								else
									alarmClassObject = _alarm.GetAlarmClass(_owningModel.ProjectHandle);

								if (null == alarmClassObject) 
								{
									returnValue = new Adapter.NotSelectedAlarmClassAdapter();
								}
								else 
								{
									returnValue = new Adapter.DefaultAlarmClassAdapter(alarmClassObject, _alarm, _owningModel.ProjectHandle);
								}
							}
							catch (AlarmClassNotFoundException ex) 
							{
								// Besides the placeholder, an error message is added at an editor
								// position built from the hash of the alarm ID and the column
								// index. This happens on each GetValue call for this cell while
								// the class is missing.
								returnValue = new Adapter.NotFoundAlarmClassAdapter();
								string stMsg = string.Format(Strings.AlarmClassNotFound_Error, ex.AlarmClassName);
								int i = _alarm.ID.GetHashCode();
								EditorPosition ep = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmID, i, (byte) nColumnIndex);
								AlarmConfigurationEditors.Common.Utils.AddMessage(stMsg, _owningModel.ProjectHandle, _owningModel.AlarmGroupObject, ep, Severity.Error);
							}
						}
						else 
						{
							returnValue = new Adapter.NotAvailableAlarmClassAdapter();
						}
						
						return returnValue;
					}

					case 5 :
						// Column 5 shows the text-list entry keyed by the alarm ID.
						returnValue = _owningModel.TextListAdapter.GetText(_alarm.ID);
						return returnValue;

					case 3 :
						returnValue = GetStringValue(_alarm.Deactivation);
						return returnValue;
				}

				// The remaining columns depend on the alarm's column layout, so their indices are
				// looked up for each alarm. For example, if the lookup gives 6 for MinPendingTime,
				// then a call with column 6 returns the minimum pending time string.
				IAlarmColumnLookup2 alarmColumnLookup2 = AlarmConfigurationEditors.Common.Utils.GetAlarmColumnLookup(_alarm);

				int iColumn = alarmColumnLookup2.GetColumnIndex(AlarmProperty.MinPendingTime);
				int iColumnHigherPrioAlarm = alarmColumnLookup2.GetColumnIndex(AlarmProperty.HigherPrioAlarm);
				int iColumnOffDelayTime = alarmColumnLookup2.GetColumnIndex(AlarmProperty.OffDelayTime);

				if (nColumnIndex == iColumn) 
				{
					returnValue = GetStringValue(_alarm.MinPendingTime);
				}
				else
				{
					int whichVariable;
					if (alarmColumnLookup2.IsLatchVariable(nColumnIndex, out whichVariable))
					{
						IAlarm3 alarm3 = _alarm as IAlarm3;
						if (alarm3 == null)
						{
							// Alarms without IAlarm3 expose only latch variables 1 and 2; any
							// other number leaves the empty string.
							switch (whichVariable)
							{
								case 1:
									returnValue = GetStringValue(_alarm.LatchVariable1);
                                    break;
								case 2:
									returnValue = GetStringValue(_alarm.LatchVariable2);
                                    break;
							}
						}
						else
						{
							returnValue = GetStringValue(alarm3.GetLatchVariable(whichVariable));
							// In a template alarm group, latch variable 1 shows a reserved
							// description instead of its value; IsEditableLatchVar1 makes that
							// same cell read-only.
							if (whichVariable == 1 && IsAlarmGroupTemplate)
								returnValue = Strings.AlarmGroupTemplateLatchVar1Reserved_Description;
						}
					}
					else if (nColumnIndex == iColumnHigherPrioAlarm) 
					{
						returnValue = GetStringValue(_alarm.HigherPrioAlarm);
						
					}
					else
					{
						int iWhichMessage;
						// A message column shows the text-list entry for the alarm's message ID;
						// alarms without IAlarm3 get an empty string.
						if (alarmColumnLookup2.IsMessageColumn(nColumnIndex, out iWhichMessage))
						{
							IAlarm3 alarm3 = _alarm as IAlarm3;
							if (alarm3 != null)
							{
								string stID = alarm3.GetMessageID(iWhichMessage);
								returnValue = _owningModel.TextListAdapter.GetText(stID);
							}
						}
						else if (nColumnIndex == iColumnOffDelayTime)
						{
							// Off-delay time is shown only for IAlarm5 alarms; others get an empty
							// string.
							IAlarm5 alarm5 = _alarm as IAlarm5;
							if (alarm5 != null)
							{
								returnValue = GetStringValue(alarm5.OffDelayTime);
							}
						}
					}
				}
			}
			
			return returnValue;
		}

		/// <summary>
		/// Returns true for any column that is not a latch variable; it returns false only for
		/// latch variable 1 in a template group.
		/// </summary>
		public bool IsEditableLatchVar1(IAlarmColumnLookup2 alarmColumnLookup2, int nColumnIndex)
		{
			bool bRet = true;
			int iWhichVar;
			if (alarmColumnLookup2.IsLatchVariable(nColumnIndex, out iWhichVar))
			{
				bRet = !(IsAlarmGroupTemplate && iWhichVar == 1);
			}
			return bRet;
		}

		public bool IsEditable(int nColumnIndex) 
		{
			bool returnValue = false;

			if (IsEmpty) 
			{
				// Always render the ObservationType and the detail column editable...
				returnValue = 1 == nColumnIndex || 2 == nColumnIndex;
			}
			else 
			{
				IAlarmColumnLookup2 alarmColumnLookup2 = AlarmConfigurationEditors.Common.Utils.GetAlarmColumnLookup(_alarm);
				int iColumn = alarmColumnLookup2.GetColumnIndex(AlarmProperty.MinPendingTime);
				int iColumnOffDelayTime = alarmColumnLookup2.GetColumnIndex(AlarmProperty.OffDelayTime);


				// For these two columns the observation type alone decides the result. A null
				// observation type falls through to the checks below.
				if (iColumn == nColumnIndex || iColumnOffDelayTime == nColumnIndex)
				{
					if (_alarm != null && _alarm.ObservationType != null)
                    {
						ObservationType type = _alarm.ObservationType.Type;
						// digital and event observation alarms allow no MinPendingTime or OffDelayTime
						return ObservationType.Digital != type
							&& ObservationType.EventObservation != type;
                    }
                }

                // The detail of an EventNonLatching observation cannot be edited.
                if (nColumnIndex == 2)
                {
                    if (_alarm?.ObservationType?.Type == ObservationType.EventNonLatching)
	                {
		                return false;
	                }
                }
                
				if (5 == nColumnIndex || 0 == nColumnIndex) 
				{
					// Only if the Textlist is currently available
					returnValue = _owningModel.TextListAdapter.Available;
				}
				else if (2 == nColumnIndex)
				{
					returnValue = !(_alarm?.ObservationType is IEventObservation);//if this is EventObservation alarm, it is NOT editable
				}
				else  
				{
					// Every other column is editable, except latch variable 1 in a template group.
					returnValue = IsEditableLatchVar1(alarmColumnLookup2, nColumnIndex);
				}
			}
			
			return returnValue;
		}
        
        private bool IsAlarmGroupTemplate => _owningModel.IsAlarmGroupTemplate;

        public void SetValue(int nColumnIndex, object value) 
		{
			// makes deep copies of the Objekts so that changes of the Objects made in the TableEditor,
			// do not influence the AlarmConfiguration of the AlarmGroupObject!!!
            if (value is IObject @object)
            {
                value = @object.Clone();
                (value as IObject).MetaObject = @object.MetaObject.Clone() as IMetaObject;
            }

            // The row index is computed once and used for both the model events and the focus
            // request.
            int rowIndex = GetIndex(this);
			if (IsEmpty) 
			{
				// Setting the detail on the empty row first adds the alarm with a new digital
				// observation in column 1, then applies the detail value as a change to column 2.
				if (2 == nColumnIndex)
				{
					IObservationType observationType = ChangeAlarmDetailTreeTableNodeAction.DigitalObservation.NewInstance;
					_owningModel.RaiseAlarmAdded(this, rowIndex, 1, observationType);
					_owningModel.RaiseAlarmChanged(this, rowIndex, nColumnIndex, value);
				}
				else
				{
					_owningModel.RaiseAlarmAdded(this, rowIndex, nColumnIndex, value);
				}
				// After an alarm is added, focus returns to the edited cell through a call on the
				// primary thread.
				APEnvironment.Engine.InvokeInPrimaryThread(
					new SetFocusInPrimaryDelegate(SetFocusInPrimary), 
					new object[] {rowIndex, nColumnIndex}, 
					true);
			}
			else 
			{
				_owningModel.RaiseAlarmChanged(this, rowIndex, nColumnIndex, value);
			}
		}

		private delegate void SetFocusInPrimaryDelegate(int iRowIndex, int iColIndex);

		private void SetFocusInPrimary(int iRowIndex, int iColIndex)
		{
			_alarmGroupObjectEditorModelListener.FocusCell(iRowIndex, iColIndex);
		}

		#endregion

		/// <summary>
		/// Turns null into the empty string, so text cells do not receive null from GetValue.
		/// </summary>
		private string GetStringValue(string stValue)
		{
			if (null == stValue) 
			{
				return string.Empty;
			}

			return stValue;
		}
	}
}
