using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>interface for device information</para>
	/// <para>this information is used by the compiler, when a device is inserted</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDriverInfo
	{
		#region bus cycle

		/// <summary>
		/// <para>device needs a bus cycle (POU)</para>
		/// <para>true:[default] needs bus cycle</para>
		/// <para>false: no bus cycle needed</para>
		/// </summary>
		bool NeedsBusCycle
		{
			// True by default; set it to false only for devices that need no bus cycle POU.
			get;
			set;
		}

		/// <summary>
		/// <para>Name of the bus cycle task that this device uses</para>
		/// </summary>
		string BusCycleTask
		{
			// Settable name of the bus cycle task this device uses.
			get;
			set;
		}

		#endregion

		#region required libraries

		/// <summary>
		/// <para>libraries needed for this device (in order to sort)</para>
		/// </summary>
		IRequiredLibsList RequiredLibs
		{
			// Read-only here; IDriverInfo10 re-declares RequiredLibs with "new" to add a setter,
			// so both declarations must return the same list.
			get;
		}

		#endregion
	}

	/// <summary>
	/// <para>IDriverInfo10</para>
	/// <para>extended DriverInfo interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDriverInfo10 : IDriverInfo9
	{
		#region required libraries

		/// <summary>
		/// <para>libraries needed for this device (in order to sort)</para>
		/// </summary>
		new IRequiredLibsList RequiredLibs
		{
			// Hides the base read-only RequiredLibs and adds a setter for replacing the whole
			// list.
			get;
			set;
		}

		#endregion
	}

	/// <summary>
	/// <para>IDriverInfo2</para>
	/// <para>extended DriverInfo interface</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDriverInfo2 : IDriverInfo
	{

		#region i/o application

		/// <summary>
		/// <para>I/O application</para>
		/// </summary>
		Guid IoApplication 
		{ 
			// Guid of the I/O application; check CanSetIoApplication before setting it.
			get; 
			set; 
		}

		/// <summary>
		/// <para>true if it is allowed to change the io applications</para>
		/// </summary>
		bool CanSetIoApplication
		{
			// False means the I/O application must not be changed.
			get;
		}

		#endregion i/o application




		/// <summary>
		/// <para>
		/// Returns the numeric position of the setting for the given meta field in the plc settings tab.
		/// </para>
		/// <para>
		/// May not work more than once. Internally the userdata field is emptied after the first call. 
		/// </para>
		/// </summary>
		/// <param name="nField">The meta field to query. Currently supported: 
		/// MetaFieldUserData1, MetaFieldUserDataFlags1 </param>
		/// <returns>The position for the given field or -1 if no position is saved for the requested field</returns>
		long GetPositionId(int nField);
	}
}
