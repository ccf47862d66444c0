using System;
using Core = PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	//**********************************************************************************************
	//	Type AcknowledgeMethod
	//**********************************************************************************************

	/// <summary>
	/// Specifies the method for the acknowledgement of alarms.
	/// </summary>

	[Core.Components.TypeGuid( "{BB53CC3F-9C80-4137-90F3-49C82D3256FF}" )]
	[Core.Components.StorageVersion( "3.4.3.0" )]
	public enum AcknowledgeMethod
	{
		/// <summary>
		/// Method Acknowledge.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]
	    ACK     = 1,		//0000 0001, if this is set, the global acknowledge bit is allowed

		/// <summary>
		/// Method Reset.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]
		REP     = 2,		//0000 0010, if this is set , the global reset bit is allowed


		/// <summary>
		/// Method Acknowledgeable reset.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]
		REP_ACK = ACK | REP,	//0000 0011, if this is set , the reset bit for the alarm is allowed and the global acknowledge bit is allowed

		/// <summary>
		/// Method of sequential acknowledgement.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]
		ACK_REP		  = 6,		//0000 0110, if this is set, the reset bit sets all affected alarms free the the same time when the acknowledge bit is set for one alarm within the same alarm class

		/// <summary>
		/// Method of individual acknowledgement.
		/// </summary>
		[Core.Components.ReleasedEnumMember()]
		ACK_REP_ACK	 = 7,		//0000 0111, if this is set , the reset bit sets each affected alarm free separate and the global acknowledge bit is allowed

		// Kinds of another version that 019 names (the default, the predefined classes' and the auto-reset kinds).
		Normal = 4703,
		Confirm = 4704,
		ConfirmWithoutReset = 4705,
		AutoResetByDirectionChangeWithAck = 4706,
		AutoResetByInputVariableChange = 4707,
		AutoResetByInputVariableChangeWithAck = 4708,

		// The alarm class editor's (018) names of no method set (a stored class without one is shown as none).
		Undefined = 0,
		None = Undefined,

	}
	
	//**********************************************************************************************
	//	Baseinterface IAlarmClassObject
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmClassObject : Core.Objects.IObject, Core.Objects.IGenericObject, Core.Objects.IArchivable, ICloneable, IComparable
	{
		/// <summary>
		/// A byte, so priorities range from 0 to 255.
		/// </summary>
		byte Priority{ set; get; }
		
		/// <summary>
		/// The values combine ACK (bit 0) and REP (bit 1); ACK_REP and ACK_REP_ACK also set bit 2,
		/// so 6 and 7 are distinct from 2 and 3.
		/// </summary>
		AcknowledgeMethod AcknowledgeMethod{ set; get; }
		
		bool AcknowledgeSeparately{ set; get; }
		
		bool Archiving{ set; get; }

		/// <summary>
		/// A get-only array; the Add, Remove and Insert methods below change the actions.
		/// </summary>
		IAlarmNotificationAction[] NotificationActions{ get; }
		
		void AddNotificationAction( IAlarmNotificationAction alarmNotificationAction );
		
		void RemoveNotificationAction( IAlarmNotificationAction alarmNotificationAction );
		
		/// <summary>
		/// Removes by position, so the index must be within the NotificationActions array.
		/// </summary>
		void RemoveNotificationActionAt( int iIndex );
		
		/// <summary>
		/// The index is the position the new action takes in NotificationActions.
		/// </summary>
		void InsertNotificationActionAt( IAlarmNotificationAction alarmNotificationAction, int iIndex );

		/// <summary>
		/// Display options are keyed by AlarmState, so each state has at most one set.
		/// </summary>
		IDisplayOptions GetDisplayOptions( AlarmState alarmState );

		void SetDisplayOptions( AlarmState alarmState, IDisplayOptions displayOptions );

		void RemoveDisplayOptions( AlarmState alarmState );
	}

	//**********************************************************************************************
	//	Baseinterface IAlarmClassObject2
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmClassObject2: IAlarmClassObject
	{
		/// <summary>
		/// Added in a derived interface so IAlarmClassObject keeps its members unchanged for
		/// existing implementers.
		/// </summary>
		uint InternalID{ get; }
	}
	
	//**********************************************************************************************
	//	Baseinterface IAlarmClassObject3
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmClassObject3 : IAlarmClassObject2
	{
		/// <summary>
		/// Held as a string so a variable name or a literal can be entered.
		/// </summary>
		String ReAlarmTime{ get; set; }
		/// <summary>
		/// Each setting has a relevance check taking the acknowledge method, so editors can tell
		/// whether the setting applies to that method.
		/// </summary>
		bool IsReAlarmTimeRelevant( AcknowledgeMethod method );

		bool AutoResetDigitalAlarms{ get; set; }
		bool IsAutoResetDigitalAlarmsRelevant( AcknowledgeMethod method );

		bool AckInsteadOfConfirm{ get; set; }
		bool IsAckInsteadOfConfirmRelevant( AcknowledgeMethod method );
	}

	//**********************************************************************************************
	//	Interface IAlarmClassTemplateObject
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmClassTemplateObject : IAlarmClassObject
	{
		/// <summary>
		/// Creates an alarm class from this template; the template itself is an IAlarmClassObject.
		/// </summary>
		IAlarmClassObject CreateAlarmClass();
	}
	
}
