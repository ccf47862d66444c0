using System;
using System.Collections.Generic;
using Objects = PELTELOR.ElreVia.Core.Objects;
using Core = PELTELOR.ElreVia.Core;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;
using ImagePool = PELTELOR.ElreVia.ImagePool;
using Drawing = System.Drawing;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	//######################################################################################

	//**********************************************************************************************
	//	Baseinterface IAlarmConfigurationObject2
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmConfigurationObject2 : IAlarmConfigurationObject
	{
		//#CSEC#73939# title of dominant alarm group; used for html report
		String GetAlarmConfigurationDescription();
		
		//#V2.2#---------for new report writer------------------------------------------------------
		// Wg. der damaligen Anordung bei den neuen Schnittstellen muss jetzt hier IAlarmConfigurationObject2
		// für IAlarmConfigurationObject3 verwendet werden.
		
		/// <summary>
		///	Allow the report writer to recognize images used by alarm configuration objects.
		///	If alarm configuration object has no reference to an image pool, then an empty 
		///	list is returned.
		///	</summary>>
		System.Collections.Generic.ICollection<IReferencedImagePool> GetImagePoolsReferencedByDisplayOptions();
	}

	//**********************************************************************************************
	//	Baseinterface IAlarmConfigurationObject3
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmConfigurationObject3 : IAlarmConfigurationObject2
	{
		/// <summary>
		/// A get-only manager; CreateAlarmInstanceManager builds a new one.
		/// </summary>
		IAlarmInstanceManager AlarmInstanceManager{ get; }
		IAlarmInstanceManager CreateAlarmInstanceManager( );

		/// <summary>
		/// Returns the guid of the new group; the given name is a default name.
		/// </summary>
		Guid AddPredefinedAlarmGroup( String stDefaultName );

		// the following property is normally only set by the argument alarmIdsGlobalUniqueness
		// of the method AlarmGroupCommandHandler.SetAlarmGroupId() if one of the arguments is wrong
		// restriction: can only be called by the following persons (namespaces):
		//  ElreVia.AlarmConfigurationObjects   (i.e. AlarmGroupCommandInterface)
		//  ElreVia.AlarmConfiguration          (i.e. AlarmGroupCommandHandler)
		//  ElreVia.AlarmConfigurationForm      (i.e. not used at the moment)
		//  ElreVia.AlarmConfigurationForm.v2   (i.e. AlarmConfigurationViewForm_V2 for button "Global Uniqueness")
		bool GlobalUniqueAlarmIds { get; set; }
	
		/// <summary>
		/// Get-only access to the manager used to compare alarm instances across projects.
		/// </summary>
		IAlarmInstanceProjectCompareManager AlarmInstanceProjectCompareManager{ get; }
	}
	
	//**********************************************************************************************
	//	Baseinterface IAlarmConfigurationObject4
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmConfigurationObject4 : IAlarmConfigurationObject3
	{
		//#V2.3696# StorageTask
		bool StorageTaskActive{ get; set; }
		/// <summary>
		/// Interval and priority are plain ints; no range check appears here.
		/// </summary>
		int StorageTaskInterval{ get; set; }
		/// <summary>
		/// Set together with StorageTaskActive and StorageTaskInterval.
		/// </summary>
		int StorageTaskPriority{ get; set; }
		//#V2.3696# change alarm state to normal down
		bool ChangeStateToNormal{ get; set; }
		//#V3.4.0#1449 set flag to assign active alarms with inactive timestamps
		bool AssignInactiveTimestamps{ get; set; }
	}
	
	//**********************************************************************************************
	//	Baseinterface IAlarmConfigurationObject5
	//**********************************************************************************************
	[Core.Components.ReleasedInterface]
	public interface IAlarmConfigurationObject5 : IAlarmConfigurationObject4
	{
		//#V3.4.3.0#5347 set flag to store only completed alarms
		bool StoreOnlyCompletedAlarms{ get; set; }
	}
}
