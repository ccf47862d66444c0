using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compiler;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// basic device object interface
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObject : IObject, IGenericObject, IArchivable, ICloneable, IComparable
	{
		#region device identification

		/// <summary>
		/// identification
		/// </summary>
		IDeviceIdentification DeviceIdentification
		{
			// The identification can be set as well as read, so a caller can change which device
			// description this object refers to.
			get;
			// No null or validity check is declared for the new identification.
			set;
		}

		#endregion

		#region device info

		/// <summary>
		/// device information
		/// </summary>
		IDeviceInfo DeviceInfo
		{
			// DeviceInfo, DeviceParameterSet, Connectors, CustomItems, Attributes and
			// CommunicationSettings are read-only references; the contents are changed through the
			// returned objects.
			get;
		}

		#endregion

		#region parameters

		/// <summary>
		/// parameter set
		/// </summary>
		IParameterSet DeviceParameterSet
		{
			get;
		}

		#endregion

		#region binder connectors

		/// <summary>
		/// access the device connection points
		/// </summary>
		IConnectorCollection Connectors
		{
			get;
		}

		#endregion

		#region custom item list

		/// <summary>
		/// access the custom item list
		/// </summary>
		ICustomItemList CustomItems
		{
			get;
		}

		#endregion

		#region insert

		/// <summary>
		/// <para>determine for each interface type, that is the highest possible insert position</para>
		/// </summary>
		/// <param name="nInsertPosition">actual insert position</param>
		/// <returns>Array of interfaceTypeGuids, where nInsertPosition is below the
		///			highest allowed position</returns>
		string[] GetPossibleInterfacesForInsert(int nInsertPosition);

		/// <summary>
		/// <para>try to insert a device at a specific position</para>
		/// <para>searches to the nearest lower position, that is allowed for the new item</para> 
		/// <para>if <c>device</c> is null, nothing is inserted</para>
		/// </summary>
		/// <param name="nInsertPosition">insert position (subitem list)</param>
		/// <param name="device">subitem</param>
		[Obsolete("Do not use this method anymore. Use the index parameter in IObjectManager.AddObject() instead")]
		void InsertDevice(int nInsertPosition, IDeviceObject device);

		#endregion insert

		#region device attributes collection

		/// <summary>
		/// <para>Attribute of the device, containing e.g. left border of the device, etc.</para>
		/// </summary>
		IDeviceAttributesCollection Attributes
		{
			get;
		}

		#endregion device attributes collection

		#region CommunicationSettings
		/// <summary>
		/// CommunicationSettings of the device
		/// </summary>
		ICommunicationSettings CommunicationSettings
		{
			get;
		}
		#endregion CommunicationSettings

		#region direct
		/// <summary>
		/// <para>Return true, if the device supports online access via direct connection instead of gateway.</para>
		/// </summary>
		bool AllowsDirectCommunication
		{
			get;
		}
		#endregion

		#region disable
		/// <summary>
		/// Gets or sets a value indicating whether the device and all its subdevices is disabled.
		/// </summary>
		bool Disable
		{
			// Setting Disable covers the device and all its subdevices, not just this one object.
			get;
			set;
		}

		#endregion

		/// <summary>
		/// <para>Gets or sets a value indicating whether the device and all its subdevices are excluded.</para>
		/// </summary>
		bool Exclude
		{
			// Exclude also covers all subdevices, and it is kept separate from Disable, so the two
			// flags can be set independently.
			get;
			set;
		}
	}
}
