using System;
using Objects = PELTELOR.ElreVia.Core.Objects;
using Core = PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Alarm object is a representation of alarms specified by alarm configuration.
	/// </summary>
	
	//**********************************************************************************************
	//	Baseinterface IAlarm
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarm
	{
		/// <summary>
		/// Internal ID of the alarm. It is unique.
		/// For professional users only.
		/// </summary>
		uint InternalID { get; }
		
		/// <summary>
		/// Id of the alarm text table entry
		/// </summary>
		string ID{ set; get; }
		
		/// <summary>
		/// Type of the observation: threshold, digital, change, etc.
		/// </summary>
		IObservationType ObservationType{ set; get; }

		/// <summary>
		/// The class is looked up through a project handle, so the same alarm can resolve
		/// differently per project.
		/// </summary>
		IAlarmClassObject GetAlarmClass( int iProjectHandle );
		/// <summary>
		/// Setting takes no handle, unlike GetAlarmClass; IAlarm4 adds an overload carrying project
		/// handle and application guid.
		/// </summary>
		void SetAlarmClass( IAlarmClassObject value );

		/// <summary>
		/// Exit condition for the alarm state
		/// </summary>
		string Deactivation{ set; get; }

		/// <summary>
		/// Minimum pending time that must expire before an alarm becomes active. Enter 'name' 
		/// as the name of a variable or a numerical value. If you enter 0 or an empty field, 
		/// no delay will be associated with this alarm.
		/// The Minimum Pending Time cannot be used with exit condition or threshold alarms.
		/// Input for this parameter in POU (alarm) is time type.
		/// </summary>
		string MinPendingTime{ set; get; }
		
		/// <summary>
		/// Enter the names of the variables you want to associate with the selected alarm condition, enter 'name' as 
		/// the name of the variable whose value is to be latched when the alarm condition occurs. 
		/// </summary> 
		/// <remarks>
		/// 'DateAndTimeVariable' must be set per definition. Type Dt must be acceptable according type
		/// conversion rules ( exec showIllegalConversions ). Input for user defined parameters in POU 
		/// (alarm) must be a subtype of Ton or TimeXlPlus. 
		/// </remarks>
		string LatchVariable1{ set; get; }

		/// <summary>
		/// The same as LatchVariable1
		/// </summary>
		string LatchVariable2{ set; get; }
		
		/// <summary>
		/// When a higher priority alarm occurs, an alarm of lower priority is locked. 
		/// No observation is performed while an alarm is locked.
		/// </summary> 
		string HigherPrioAlarm{ set; get; }

		/// <summary>
		/// Replace the substring of the designated property starting from nPosition 
		/// for nLength chars by stReplacement.  
		/// </summary>
		/// <param name="prop">The alarm property</param>
		/// <param name="nPosition">Startposition for replacement</param>
		/// <param name="position">The editor position</param>
		/// <param name="nPositionOffset">Possible offset for nPosition</param>
		/// <param name="nLength">Length of the substring</param>
		/// <param name="stReplacement">String with replacement</param>
		/// <param name="moAlarmGroup">The meta object of the alarm group.</param>
		/// <returns></returns>
		Core.Messages.IMessage Replace( AlarmProperty prop, long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, Objects.IMetaObject moAlarmGroup); 
	}
	
	//**********************************************************************************************
	//	Interface IAlarm2
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarm2 : IAlarm
	{
		/// <summary>
		/// Internal ID of the alarm. It is unique.
		/// For professional users only; intended for the alarm configuration objects framework.
		/// </summary>
		uint InternalID { set; }
	}
	
	//**********************************************************************************************
	//	Interface IAlarm3
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarm3 : IAlarm2
	{
		// #V2.2#----------defined added methods of IAlarm3-------------------
		void AddLatchVariable();
		/// <summary>
		/// Latch variables are addressed by index; the index must be below CountLatchVariables.
		/// </summary>
		void RemoveLatchVariable( int iWhichLatchVariable );
		
		/// <summary>
		/// Same index rule as RemoveLatchVariable.
		/// </summary>
		string GetLatchVariable( int iWhichLatchVariable );
		/// <summary>
		/// Replaces the entry at an existing index; AddLatchVariable grows the list.
		/// </summary>
		void SetLatchVariable( int iWhichLatchVariable, string stVariable );
		
		/// <summary>
		/// The number of latch variables, and the upper bound (exclusive) for the index methods.
		/// </summary>
		int CountLatchVariables{ get; }
		
		/// <summary>
		/// Appends a message slot; its ID is set afterwards with SetMessageID.
		/// </summary>
		void AddMessage();
		/// <summary>
		/// Message indexes must be below CountMessages.
		/// </summary>
		void RemoveMessage( int iWhichMessage );
		
		/// <summary>
		/// Returns the text table ID of the message at the given index.
		/// </summary>
		string GetMessageID( int iWhichMessage );
		/// <summary>
		/// Sets the text table ID of an existing message slot.
		/// </summary>
		void SetMessageID( int iWhichMessage, string stID );

		/// <summary>
		/// The number of messages, and the exclusive upper bound for message indexes.
		/// </summary>
		int CountMessages{ get; }
	}
	
	//**********************************************************************************************
	//	Interface IAlarm4
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarm4 : IAlarm3
	{
		/// <summary>
		/// Get-only; the name is set indirectly through SetAlarmClass.
		/// </summary>
		string FullAlarmClassName{ get; }

		/// <summary>
		/// Also records the project handle and application guid of the alarm group, so the class
		/// can later be resolved in that context.
		/// </summary>
		void SetAlarmClass( IAlarmClassObject value, int projectHandleAlarmGroup, Guid appGuidAlarmGroup );

		/// <summary>
		/// Named GetAlarmClass2 because GetAlarmClass with one parameter already exists in IAlarm.
		/// </summary>
		IAlarmClassObject GetAlarmClass2( int iProjectHandle, Guid applicationGuid );
	}

	//**********************************************************************************************
	//	Interface IAlarm5
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarm5 : IAlarm4
	{
		/// <summary>
		/// Minimum time that must expire from the point in time the pending time condition is returned for
		/// the alarm until the alarm reverts back to its normal state and no longer appears in the alarm
		/// table. Enter 'Name' or 'Names' as the name of a variable, a numerical value. If you enter 0 or
		/// an empty field for this parameter, each pending alarm will be immediately deleted from the
		/// alarm table after it is returned.
		/// In addition to the features for input there are the following rmarks concerning the deactivation
		/// condition:
		/// If no other alarms with the same deactivation condition expression are active, this alarm will
		/// become inactive after the deactivation condition has been met. After it, the Off Delay Time will
		/// be used to delay a change of state.
		/// If other alarms with the same deactivation condition expression are currently active, then the
		/// setting for the off delay time determines for the alarm when this alarm becomes inactive.
		/// If the off delay time is 0, this alarm will also become inactive when the first of the alarms
		/// with the same deactivation condition expression become inactive.
		/// If the off delay time is greater than zero, this alarm will not be changed to an inactive state
		/// (except if it is acknowledged manually, if this is allowed by the acknowledgement method) until
		/// the off delay time has expired and the deactivation condition expression is met. )
		/// </summary>
		String OffDelayTime{ get; set; }
	}
}
