using System;
using Objects = PELTELOR.ElreVia.Core.Objects;
using TextList = PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Alarm group object is a representation of alarm groups specified by alarm configuration
	/// </summary>
	
	//**********************************************************************************************
	//	Baseinterface IAlarmGroupObject
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmGroupObject : Core.Objects.IObject, Core.Objects.IGenericObject, Core.Objects.IArchivable, System.ICloneable, System.IComparable
	{
		/// <summary>
		/// Get-only here; uniqueness clashes are reported as
		/// EditorPosition.AlarmGroupInternalIDNotUnique.
		/// </summary>
		uint InternalID { get; }
		/// <summary>
		/// Group-level exit condition; errors in it report EditorPosition.AlarmGroupDeactivation.
		/// </summary>
		string Deactivation{ set; get; }
		
		//
		// Alarms
		//
		[Obsolete("Use IAlarmGroupObject4.AlarmsFast instead")]
		IAlarm[] Alarms{ get; }
		
		/// <summary>
		/// Alarms belong to the group; GetAlarm finds them by text ID or by internal ID.
		/// </summary>
		void AddAlarm( IAlarm alarm );
		
		void RemoveAlarm( IAlarm alarm );
		
		/// <summary>
		/// Looks up by text table ID, the string ID of IAlarm.
		/// </summary>
		IAlarm GetAlarm(string stID);
		/// <summary>
		/// Looks up by IAlarm.InternalID.
		/// </summary>
		IAlarm GetAlarm(uint uiID);
		
		//
		// Alarm text table
		//
		TextList.ITextListObject TextList { get; }
		
		//
		// Alarm storage
		//
		IAlarmStorageObject GetAlarmStorage(int iProjectHandle);
		/// <summary>
		/// As with alarm classes, getting needs a project handle and setting does not.
		/// </summary>
		void SetAlarmStorage(IAlarmStorageObject value);
	}

	//**********************************************************************************************
	//	Interface IAlarmGroupObject2
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmGroupObject2 : IAlarmGroupObject
	{
		/// <summary>
		/// Project handle, application guid and position come from the text list passed in.
		/// </summary>
		void SetTextList( TextList.ITextListObject textListObject );	// ProjectHandle, AppGuid, Position attributes are taken from TextList
	}
}
