using PELTELOR.ElreVia.Core.Components;

// Interfaces of the device object that this part's files name and no part declares.
// Only the members that this part's files and the parts in the build call (none yet).
namespace PELTELOR.ElreVia.DeviceObject
{
	[ReleasedInterface]
	public interface IParameter : IDataElement6
	{
		long Id { get; }

		/// <summary>Whether the parameter is an input, output or plain parameter (the EtherCAT plug-in, 619, reads it).</summary>
		ChannelType ChannelType { get; }

		/// <summary>The section the parameter stands in, null at the top (the CIP editor, 034, reads it).</summary>
		IParameterSection Section { get; }
	}

	[ReleasedInterface]
	public interface IParameterSet : IDataElementCollection
	{
		IParameter GetParameter(long lParameterId);

		bool Contains(long lParameterId);

		IParameter AddParameter(long lId, string stName, AccessRight onlineaccess, AccessRight offlineaccess, ChannelType channeltype, string stType);

		void RemoveParameter(long lId);
	}

	[ReleasedInterface]
	public interface IParameterSet2 : IParameterSet
	{
		// The members the CIP editor (034) calls: named sections and parameters with string-table names.
		IStringTable StringTable { get; }

		IParameterSection2[] GetTopLevelSections();

		IParameterSection2 AddParameterSection(IStringRef name, IStringRef description, int nIndex);

		IParameter AddParameter(long lId, IStringRef name, IStringRef description, AccessRight onlineaccess, AccessRight offlineaccess, ChannelType channeltype, string stType, IParameterSection section);
	}

	[ReleasedInterface]
	public interface IParameter3 : IParameter
	{
	}

	[ReleasedInterface]
	public interface IParameter4 : IParameter3
	{
		// Whether the parameter is written to the device at download (the EtherCAT editor, 035).
		bool Download { get; }

		/// <summary>Whether the parameter goes to the device with the configuration (the CIP editor, 034, clears it for its metadata).</summary>
		void SetDownload(bool bDownload);
	}

	[ReleasedInterface]
	public interface IParameter12 : IParameter
	{
		/// <summary>Sets the unit of the parameter (the CIP editor's I/O channel data, 034, restores it).</summary>
		void SetUnit(IStringRef unit);
	}

	[ReleasedInterface]
	public interface IParameter13 : IParameter
	{
		/// <summary>Text a driver keeps with the parameter (the CIP editor, 034, keeps the connection number).</summary>
		string DriverSpecific { get; set; }
	}

	[ReleasedInterface]
	public interface IParameter15 : IParameter13
	{
		/// <summary>The type of the parameter as it was added ("std:BYTE", "localTypes:...").</summary>
		string ParamType { get; }

		/// <summary>Whether the channel is always mapped, also when no variable is.</summary>
		bool AlwaysMapping { get; set; }
	}

	/// <summary>The object property of an explicit connector: its module type (the CIP editor, 034, reads it).</summary>
	[ReleasedInterface]
	public interface IExplicitConProperty : PELTELOR.ElreVia.Core.Objects.IObjectProperty
	{
		int ModuleType { get; }
	}

	[ReleasedInterface]
	public interface IParameter16 : IParameter15, IParameter4, IDataElement8
	{
		// When the parameter's channel is mapped (the EtherCAT editor, 035, sets it and IParameter15's AlwaysMapping).
		AlwaysMappingMode AlwaysMappingMode { get; set; }
	}

	/// <summary>A parameter whose IO channel can be kept out of the IO mapping (the PROFINET IO-Link configuration, 279,
	/// switches it off for a port without an IO device).</summary>
	[ReleasedInterface]
	public interface IParameter20 : IParameter16
	{
		bool DisableMapping { get; set; }
	}

	[ReleasedInterface]
	// A later version of IParameterSet2: the named sections of the set (the soft plc parameter devices, 627) and
	// parameters added into a section (the PROFINET IO configuration's IRT data, 279) come from there.
	public interface IParameterSet5 : IParameterSet2
	{
		/// <summary>Brackets a batch of changes, told as one (the CIP editor's mapping creators, 034; the EtherCAT editor, 035).</summary>
		void BeginUpdate();

		void EndUpdate();
	}

	/// <summary>The parameter set as the CIP editor's mapping creators (034) ask for it.</summary>
	[ReleasedInterface]
	public interface IParameterSet6 : IParameterSet5
	{
	}

	[ReleasedInterface]
	public interface IParameterSet4 : IParameterSet
	{
		// Whether all parameters of the set are mapped (114 reads it).
		bool AlwaysMapping { get; }
	}

	[ReleasedInterface]
	public interface IParameter5 : IParameter
	{
		bool AlwaysMapping { get; set; }

		void SetDownload(bool bDownload);
	}

	// The parameter versions the EtherCAT editor (035) casts to, with the members it calls.
	[ReleasedInterface]
	public interface IParameter6 : IParameter5
	{
		/// <summary>The parameter's index in its device description, negative where the description has none.</summary>
		int IndexInDevDesc { get; }
	}

	[ReleasedInterface]
	public interface IParameter8 : IParameter6
	{
		void SetAccessRight(bool bOnline, AccessRight accessRight);

		/// <summary>The connector the parameter belongs to.</summary>
		IConnector GetAssociatedConnector { get; }
	}

	[ReleasedInterface]
	public interface IParameter9 : IParameter8
	{
		/// <summary>Whether the parameter stands for a channel of the logical exchange.</summary>
		bool LogicalParameter { get; }
	}

	[ReleasedInterface]
	public interface IParameter10 : IParameter9
	{
		/// <summary>The parameter's IEC type as its description names it.</summary>
		string ParamType { get; }
	}

	[ReleasedInterface]
	public interface IParameter14 : IParameter10
	{
		void SetLogicalParameter(bool bLogical);
	}

	[ReleasedInterface]
	public interface IParameterSection
	{
		string Name { get; }

		string Description { get; }
	}

	[ReleasedInterface]
	public interface IParameterSection2 : IParameterSection
	{
		IParameterSection2[] SubSections { get; }

		IParameterSection2 AddSubSection(IStringRef name, IStringRef description, int nIndex);

		void RemoveSubSection(IParameterSection section);
	}

	[ReleasedInterface]
	public interface IParameterSection3 : IParameterSection2
	{
	}

	[ReleasedInterface]
	public interface IDriverInfo3 : IDriverInfo2
	{
		bool DeviceScanSupported { get; }
		bool DeviceIdentifySupported { get; }
		bool DeviceNominateSupported { get; }
		bool DeviceUploadDescriptionSupported { get; }
	}

	/// <summary>
	/// A connector that stands in the device tree as an object of its own (it replaces IConnectorObject).
	/// </summary>
	[ReleasedInterface]
	public interface IExplicitConnector : PELTELOR.ElreVia.Core.Objects.IObject, IConnector7
	{
		string[] GetPossibleInterfacesForInsert(int nInsertPosition);
	}

	[ReleasedInterface]
	public interface IDriverInfo4 : IDriverInfo3
	{
		bool UpdateIOsInStop { get; set; }
		StopResetBehaviour StopResetBehaviourSetting { get; set; }
		string StopResetBehaviourUserProgram { get; set; }
	}

	[ReleasedInterface]
	public interface IDriverInfo5 : IDriverInfo4
	{
		System.Guid BusCycleTaskGuid { get; set; }
	}

	[ReleasedInterface]
	public interface IDriverInfo6 : IDriverInfo5
	{
		bool PlcAlwaysMapping { get; set; }
	}

	[ReleasedInterface]
	public interface IDriverInfo7 : IDriverInfo6
	{
		bool CreateForceVariables { get; set; }
	}

	[ReleasedInterface]
	public interface IDriverInfo8 : IDriverInfo7
	{
		bool EnableDiagnosis { get; set; }
	}

	[ReleasedInterface]
	public interface IDriverInfo9 : IDriverInfo8
	{
		AdditionalParameterEnum AdditionalParameterSetting { get; set; }
	}

	[ReleasedInterface]
	public interface IIoProvider
	{
		// The module type, parameters and state of the provider's connector (the EtherCAT editor, 035).
		int TypeId { get; }

		IParameterSet ParameterSet { get; }

		bool Disabled { get; }

		bool Excluded { get; }

		IIoProvider Parent { get; }

		IIoProvider[] Children { get; }

		PELTELOR.ElreVia.Core.Objects.IMetaObject GetMetaObject();

		void GetModuleAddress(out uint uiModuleType, out uint uiInstance);
	}

	/// <summary>An I/O provider with its driver information (the CIP editor, 034, walks a scanner's adapters' required libraries).</summary>
	[ReleasedInterface]
	public interface IIoProvider2 : IIoProvider
	{
		IDriverInfo DriverInfo { get; }
	}

	[ReleasedInterface]
	public interface IIoModuleIterator : System.IDisposable
	{
		IIoModule Current { get; }

		bool MoveToFirstChild();

		bool MoveToNextSibling();

		bool MoveToParent();
	}

	/// <summary>A module of the I/O tree, as the module iterator hands it out.</summary>
	[ReleasedInterface]
	public interface IIoModule
	{
		bool IsConnector { get; }

		/// <summary>The project and object of the module's device (read by the EtherCAT plug-in, 619).</summary>
		int ProjectHandle { get; }

		System.Guid ObjectGuid { get; }

		IIoModuleEditorHelper CreateEditorHelper();
	}

	/// <summary>Edits a module's connector on a copy of its device object; Save stores it.</summary>
	[ReleasedInterface]
	public interface IIoModuleEditorHelper : System.IDisposable
	{
		IConnector GetConnector(bool bToModify);

		void Save(bool bCommit, object editor);

		/// <summary>The object of the module's device.</summary>
		System.Guid ObjectGuid { get; }
	}

	[ReleasedInterface]
	public interface IIoMapping
	{
		/// <summary>Whether the IEC address of the channel is given by the host (the CIP editor, 034, keeps a manual one; the EtherCAT editor, 035, sets both).</summary>
		bool AutomaticIecAddress { get; set; }

		string IecAddress { get; set; }

		/// <summary>The variables mapped to the channel (the EtherCAT plug-in, 619, renames them).</summary>
		IVariableMappingCollection VariableMappings { get; }
	}

	[ReleasedInterface]
	public interface IIOTaskUsage
	{
		// The mapped parameter and the tasks that use it (the EtherCAT editor's export, 035).
		IParameter Parameter { get; }

		PELTELOR.ElreVia.Core.LanguageModel.ITaskInfo[] UsedTasks { get; }
	}

	[ReleasedInterface]
	public interface IModuleRuntimeInfo
	{
		bool StatusAvailable { get; }
		ModuleStatus Status { get; }
	}

	[ReleasedInterface]
	public interface IModuleStatusEventArgs
	{
		int ProjectHandle { get; }
		System.Guid ObjectGuid { get; }
		// The connector of the device whose status changed (the PROFINET status pages, 279, match it).
		int ConnectorId { get; }
	}

	[ReleasedInterface]
	public interface IFbInstanceList : System.Collections.IEnumerable
	{
		// The members the CIP editor (034) calls: its remote adapters' instances of the scanner's driver FB.
		int Count { get; }

		IFbInstance this[int nIndex] { get; }
	}

	[ReleasedInterface]
	public interface IFbInstanceList2 : IFbInstanceList
	{
		/// <summary>Adds an instance of the function block under the variable name.</summary>
		IFbInstance AddFbInstance(string stFbName, string stVariable);

		void RemoveFbInstance(IFbInstance instance);
	}

	/// <summary>An instance of a driver function block that a required library brings.</summary>
	[ReleasedInterface]
	public interface IFbInstance
	{
		string FbName { get; }

		IFbInstanceVariable Instance { get; }

		/// <summary>The task events the instance is called at (the safety mapping object (639) reads them).</summary>
		ICyclicCallsList CyclicCalls { get; }

		/// <summary>Builds the instance's name again from its base name, for the device given.</summary>
		string ResetInstanceName(PELTELOR.ElreVia.Core.Objects.IMetaObject metaDevice, string stDeviceName);
	}

	/// <summary>The variable an FB instance is declared as.</summary>
	[ReleasedInterface]
	public interface IFbInstanceVariable
	{
		string Variable { get; }
	}

	[ReleasedInterface]
	public interface IEnumerationValue
	{
		string VisibleName { get; }

		// The CIP editor's (034) enumeration values copy these.
		string Identifier { get; }

		string Description { get; }
	}

	[ReleasedInterface]
	public interface IEnumerationDataElement : IDataElement
	{
		IEnumerationValue[] EnumerationValues { get; }

		string GetValueForEnumeration(IEnumerationValue enumValue);
	}

	/// <summary>
	/// A GVL for logical exchange; the project compare (632) tells such objects apart by this type.
	/// </summary>
	[ReleasedInterface]
	public interface ILogicalGVLObject : PELTELOR.ElreVia.Core.Objects.IObject
	{
		/// <summary>The list's declaration (its text, which the logical exchange GVL editor (576) shows).</summary>
		PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface { get; }
	}

	/// <summary>A logical GVL whose variables may be exchanged as one combined type.</summary>
	[ReleasedInterface]
	public interface ILogicalGVLObject2 : ILogicalGVLObject
	{
		bool CanUseCombinedType { get; }

		bool UseCombinedType { get; set; }
	}

	/// <summary>A logical GVL whose variables may be reached by their qualified names only.</summary>
	[ReleasedInterface]
	public interface ILogicalGVLObject3 : ILogicalGVLObject2
	{
		bool QualifiedOnly { get; set; }
	}

	/// <summary>
	/// A device (or logical GVL) of the logical exchange: a physical one is mapped to logical ones, a logical one to
	/// physical ones, each link one entry of MappedDevices (called by 576 and 639).
	/// </summary>
	[ReleasedInterface]
	public interface ILogicalDevice
	{
		bool IsPhysical { get; }

		bool IsLogical { get; }

		System.Collections.Generic.IList<IMappedDevice> MappedDevices { get; }
	}

	/// <summary>A logical device whose mapping to partners may be switched on (the EtherCAT editor (035) sets it on a
	/// physical device that has links but may not map yet).</summary>
	[ReleasedInterface]
	public interface ILogicalDevice2 : ILogicalDevice
	{
		bool MappingPossible { get; set; }
	}

	/// <summary>A logical device whose properties dialog may be kept closed while its data is pushed from outside (the
	/// safety mapping object (639) sets it).</summary>
	[ReleasedInterface]
	public interface ILogicalDevice3 : ILogicalDevice2
	{
		bool HidePropertiesDialog { get; set; }
	}

	/// <summary>One link of a logical device: the partner's name and guid, and the devices it may be linked to.</summary>
	[ReleasedInterface]
	public interface IMappedDevice
	{
		int Index { get; }

		bool IsMapped { get; }

		/// <summary>The guid of the partner the link points to.</summary>
		System.Guid GetMappedDevice { get; }

		/// <summary>The partner's name; empty where the link is cleared.</summary>
		string MappedDevice { get; set; }

		/// <summary>The names and guids of the devices this link may point to.</summary>
		System.Collections.Generic.SortedList<string, System.Guid> MatchingDevices { get; }
	}
}

// The communication editor's list settings that ICommunicationSettings3 stores; no part declares them.
// They stand here because the editor (part 059) uses this part, so it sees them through its reference.
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public enum CommSettingFilterEnum
	{
		NoFilter,
		MatchingDeviceId
	}

	public enum CommSettingSortingEnum
	{
		NoSorting,
		SortAscending,
		SortDescending
	}
}

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>An object of the logical device tree (a logical device or domain), below which the object commands (229)
	/// import devices without matching them, and which the safety application (639) tells apart.</summary>
	public interface ILogicalObject : PELTELOR.ElreVia.Core.Objects.IObject
	{
	}
}

namespace PELTELOR.ElreVia.DeviceObject
{
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>A plug-in that tells whether the "disable device" choice is hidden for a device object
    /// (035's DisableDeviceFactory hides it for EtherCAT modules); the best GetMatch answers.</summary>
    public interface IHideDeviceDisableFactory
    {
        int GetMatch(IMetaObject mo);

        bool HideDisableDevice(IMetaObject mo);
    }
}
