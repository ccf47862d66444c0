using System;
using System.Collections.Generic;
using System.Xml;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Abstract base interface to built up the device description xml file.
	/// Sets, if the device is a logical device. Adds the possibilty,
	/// to define, which device can be inserted above a logical device.
	/// </summary>
	[ReleasedInterface]
	public interface IBuilderLogicalDevice
	{
		void SetInsertAutoIndex(uint uiInsertAutoIndex);
		/// <summary>
		/// There are two ways to name a matching device: by device type, id and version, or by a
		/// single module id. This mirrors CreateModule and CreateModuleDevice.
		/// </summary>
		void AddMatchingLogicalDevice(int nDeviceType, string stDeviceId, string stVersion);
		void AddMatchingLogicalDevice(string stModuleId);
		
	}
	
	/// <summary>
	/// Abstract base interface to built up the device description xml file.
	/// Adds the devices to the catalogue.
	/// </summary>
	[ReleasedInterface]
	public interface IBuilderDeviceInfo : IBuilderAddCustomType
	{
		void AddCategory(int nCategory);
		void AddFamily(string stFamily);
		void AddFileRef(string stKey, IBuilderFileRef file);
		
	}
	
	/// <summary>
	/// Each numbered interface extends the previous one and only adds members, so a caller can test
	/// for the highest number it needs and fall back to the lower ones. Adding members to an
	/// interface that is already released would break every existing implementation, so new members
	/// go into a new numbered interface.
	/// </summary>
	[ReleasedInterface]
	public interface IBuilderDeviceInfo2 : IBuilderDeviceInfo
	{
		void AddSubCategory(IBuilderStringRef subCategory, string stTypeCategory);
	}
	
	[ReleasedInterface]
	public interface IBuilderDeviceInfo3 : IBuilderDeviceInfo2
	{
		void AddSubCategory(IBuilderStringRef subCategory, string stTypeCategory, string stParentTypeCategory);
	}
	
	[ReleasedInterface]
	public interface IBuilderModuleDevice3 : IBuilderModuleDevice2
	{
		void SetShowParamsInDevDescOrder(bool bEnable);
	}
	
	[ReleasedInterface]
	public interface IBuilderDeviceModuleElements : IBuilderAddConnector, IBuilderAddParameter
	{
		/// <summary>
		/// The returned module is only created here. To take effect it has to be added to a module
		/// list, and that list has to be given to an adapter.
		/// </summary>
		IBuilderModule CreateModule(int nDeviceType, string stDeviceId, string stVersion);
		IBuilderModule CreateModuleDevice(string stModuleId);
		IBuilderModuleList CreateModuleList(IBuilderModule modul);
		/// <summary>
		/// A fixed adapter receives its module list when it is created. Slot and variable adapters
		/// receive theirs later through SetModuleList in their derived interfaces.
		/// </summary>
		IBuilderFixedAdapter CreateFixedAdapter(
			IBuilderModuleList modulList);
		IBuilderSlotAdapter CreateSlotAdapter(
			int nCount,
			bool bAllowEmpty);
		IBuilderVarAdapter CreateVarAdapter();
	    IBuilderConnectorGroup AddConnectorGroup();
		/// <summary>
		/// The parameter name is spelled as declared. Callers that use named arguments must use
		/// this spelling, and renaming it breaks their source.
		/// </summary>
		void AddFunctionalChildObject(bool bRequired, Guid obejctGuid, string stObjectName);
		void AddFunctionalAttribute(string stKey, string stValue);
		/// <summary>
		/// There are two overloads: one takes a ready XmlElement, the other a setting given as a
		/// string.
		/// </summary>
		void AddExtendedSetting(XmlElement xmlSetting);
		void AddExtendedSetting(string stSetting);

    }
	
	[ReleasedInterface]
	public interface IBuilderDeviceModuleElements3 : IBuilderDeviceModuleElements2
	{
	    IBuilderConnectorGroup2 AddConnectorGroup2();

    }

  [ReleasedInterface]
  public interface IBuilderDeviceModuleElements5 : IBuilderDeviceModuleElements4
  {
    /// <summary>
    /// This overload adds a start slot number next to the two-argument CreateSlotAdapter inherited
    /// through IBuilderDeviceModuleElements. Both return the same adapter type, so only the
    /// argument count selects the overload.
    /// </summary>
    IBuilderSlotAdapter CreateSlotAdapter(int nCount,
                                                   bool bAllowEmpty,
                                                   uint uiStartSlotNumber);
  }
	
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Abstract base interface to built up the device description xml file.
	/// </summary>
	[ReleasedInterface]
	public interface IBuilderModule2 : IBuilderModule
	{
		void SetBasename(string stBasename);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	[ReleasedInterface]
	public interface IBuilderModuleList
	{
		void AddModule(IBuilderModule module);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Base interface, to define specific device parameters
	/// </summary>
	[ReleasedInterface]
	public interface IBuilderParameter : IBuilderAddCustomType, IBuilderSetDescription, IBuilderSetUnit, IBuilderSetFilter
	{
		void SetAttributeOnlineAccess(AccessRight onlineAccess);
		void SetAttributeOfflineAccess(AccessRight offlineAccess);
		void SetAttributeDownload(bool bDownload);
		void SetAttributeFunctional(bool bFunctional);
		void SetAttributeChannel(ChannelType channelType);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	[ReleasedInterface]
	public interface IBuilderParameter2 : IBuilderParameter
	{			
		void SetAttributeDiag(DiagType diagType);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	[ReleasedInterface]
	public interface IBuilderParameter3 : IBuilderParameter2
	{
		void SetAttributeCreateDownloadStructure(bool bCreateDownloadStructure);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	[ReleasedInterface]
	public interface IBuilderParameter4 : IBuilderParameter3
	{			
		void SetCreateInHostConnector(bool bCreateInHostConnector);
		void SetCreateInChildConnector(bool bCreateInChildConnector);
		void SetOnlineParameter(bool bOnlineParameter);
		void SetNoManualAddress(bool bNoManualAddress);
		void SetLogicalParameter(bool bLogicalParameter);
		void SetMapOnlyNew(bool bMapOnlyNew);
		/// <summary>
		/// The size and the offset are unsigned 64-bit values, so negative values cannot be given.
		/// </summary>
		void SetMapSize(UInt64 ulMapSize);
		void SetMapOffset(UInt64 ulMapOffset);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	[ReleasedInterface]
	public interface IBuilderParameter5 : IBuilderParameter4
	{			
		void SetOnlineChangeEnabled(bool bEnabled);
		void SetTraceSystemRecord(bool bEnabled);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	[ReleasedInterface]
	public interface IBuilderParameter6 : IBuilderParameter5
	{			
		void SetConstantValue(bool bEnabled);
		void SetDriverSpecific(string stDriverSpecific);
		void SetOnlineHelpUrl(string stUrl);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	[ReleasedInterface]
	public interface IBuilderParameter7 : IBuilderParameter6
	{			
		void SetAlwaysMapping(bool bAlwaysMapping);
		void SetAlwaysMappingMode(AlwaysMappingMode mode);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	[ReleasedInterface]
	public interface IBuilderParameter8 : IBuilderParameter7
	{
		void SetInstanceVariable(string stVariable);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Base interface, to define specific device parameters
	/// </summary>
	[ReleasedInterface]
	public interface IBuilderParameter9 : IBuilderParameter8
	{
		void SetPreparedValueAccess(bool bAccess);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Base interface, to define specific device parameters
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderParameter10 : IBuilderParameter9
    {
        void SetUseRefactoring(bool bEnable);
    }
}

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Base interface, to define specific device parameters
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderParameter11 : IBuilderParameter10
    {
        void SetDisableMapping(bool bDisable);
    }
}

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Base interface, to define specific device parameters
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderParameter12 : IBuilderParameter11
    {
        void SetBidirectionalOutput(bool bEnable);
    }
}

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Base interface, to define specific device parameters
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderParameter13 : IBuilderParameter12, IBuilderSetDescription2, IBuilderSetUnit2
    {
        void SetFixedAddress(string stFixedAddress);

        /// <summary>
        /// The name is given as a string reference together with an id path, in the same way as
        /// SetDescription and SetUnit in the inherited IBuilderSetDescription2 and
        /// IBuilderSetUnit2.
        /// </summary>
        void SetName(IBuilderStringRef name, string stIdPath);
    }
}

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Base interface, to define specific device parameters
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderParameter14 : IBuilderParameter13
    {
        void SetSafetyChannel(bool bEnable);
    }
}

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    [ReleasedInterface]
	public interface IBuilderParameterFilter
	{
		void AddParameterFilter(IBuilderStringRef parameterFilter);
	}
}

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Abstract base interface to built up the device description xml file.
	/// </summary>
	[ReleasedInterface]
	public interface IBuilderSlotAdapter : IBuilderAdapter
	{	
		void SetModuleList(IBuilderModuleList moduleList);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Abstract base interface to built up the device description xml file.
	/// </summary>
	[ReleasedInterface]
	public interface IBuilderSlotAdapter2 : IBuilderSlotAdapter
	{
		
		void AddSlotName(string stSlotName);
	}
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Abstract base interface to built up the device description xml file.
	/// </summary>
	[ReleasedInterface]
	public interface IBuilderSlotAdapter3 : IBuilderSlotAdapter2
	{
		void SetHidden(bool bIsHidden);
	}
}

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Abstract base interface to built up the device description xml file
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderSetFilter
    {
        void SetFilter(string stFilterList);
    }

    /// <summary>
    /// Abstract base interface to built up the device description xml file
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderSetDescription
    {
        void SetDescription(IBuilderStringRef description);
    }

    /// <summary>
    /// Abstract base interface to built up the device description xml file
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderSetDescription2 : IBuilderSetDescription
    {
        void SetDescription(IBuilderStringRef description, string stIdPath);
    }

    /// <summary>
    /// Abstract base interface to built up the device description xml file
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderSetUnit
    {
        void SetUnit(IBuilderStringRef unit);
    }

    /// <summary>
    /// Abstract base interface to built up the device description xml file
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderSetUnit2 : IBuilderSetUnit
    {
        void SetUnit(IBuilderStringRef unit, string stIdPath);
    }

    /// <summary>
    /// Abstract base interface to built up the device description xml file.
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderVarAdapter : IBuilderAdapter
    {
        /// <summary>
        /// Note that this takes a signed int, while the slot adapter count in
        /// IBuilderDeviceModuleElements5 uses a uint start slot number.
        /// </summary>
        void SetMax(int nMax);
    }

    /// <summary>
    /// Abstract base interface to built up the device description xml file.
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderVarAdapter2 : IBuilderVarAdapter
    {
        void SetModuleList(IBuilderModuleList moduleList);
    }

    /// <summary>
    /// Abstract base interface to built up the device description xml file.
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderVarAdapter3 : IBuilderVarAdapter2
    {
        void SetSupportPlaceholderObjects(bool bEnable);
    }

    /// <summary>
    /// This Interface is obsolete; use <see cref="IBuilderExtendedDriverInfo"/> instead
    /// </summary>
    [ReleasedInterface]
    [Obsolete("This Interface is obsolete; use IBuilderExtendedDriverInfo instead")]
    public interface IBuilderDriverInfo
    {
        /// <summary>
        /// The interface is marked obsolete but kept, so existing callers still compile, with a
        /// warning. It returns nothing, whereas IBuilderExtendedDriverInfo.AddRequiredLib returns
        /// an IBuilderLib that function block instances can be added to.
        /// </summary>
        void AddRequiredLib(string stVersion, string stMinVersion, string stMaxVersion, System.Xml.XmlElement xmlDummy);
    }

    /// <summary>
    /// Abstract base interface to built up the device description xml file.
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderElementValue
    {
        void SetAttributeOnlineAccess(AccessRight onlineAccess);
        void SetAttributeOfflineAccess(AccessRight offlineAccess);
    }

    [ReleasedInterface]
    public interface IBuilderValueType
    {
        void SetDefaultValue(string stValue);
        void AddElementValue(string stName, string stValue);
        void AddElementValue(string stName, IBuilderValueType valueType);
    }

    [ReleasedInterface]
    public interface IBuilderValueType2 : IBuilderValueType
    {
        /// <summary>
        /// This redeclares the base method with the same parameters but a different return type, so
        /// it hides IBuilderValueType.AddElementValue rather than overloading it. An implementing
        /// class must supply both, at least one of them as an explicit interface implementation,
        /// and the method that runs depends on the static type of the reference.
        /// </summary>
        IBuilderElementValue AddElementValue(string stName, string stValue);
        /// <summary>
        /// This hides the base overload for the same reason. Callers holding only an
        /// IBuilderValueType reference get the void version and no IBuilderElementValue back.
        /// </summary>
        IBuilderElementValue AddElementValue(string stName, IBuilderValueType valueType);
    }

    [ReleasedInterface]
    public interface IBuilderEnumType
    {
        IBuilderEnum AddEnum(string stIdentifier, IBuilderValueType valueType, IBuilderStringRef visibleName);
    }

    #region Extended driver info
    /// <summary>
    /// Sets the Custom Parameters to the Configured Device Mirror Tree
    /// </summary>
    [ReleasedInterface]
    public interface ICustomParametersReceiver
    {
        /// <summary>
        /// The result reports success or failure to the caller. The dictionary maps parameter keys
        /// to string values.
        /// </summary>
        bool ApplyCustomParameters(Dictionary<string, string> parameterMap);
    }
    /// <summary>
    /// Abstract base interface to build a device with extended driver info
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderExtendedDriverInfo
    {
        IBuilderLib AddRequiredLib(string stLibname, string stVendor, string stVersion, string stIdentifier);
    }

    /// <summary>
    /// Abstract base interface to build a device with extended driver info
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderExtendedDriverInfo2 : IBuilderExtendedDriverInfo
    {
        /// <summary>
        /// The extra string goes to a separate method name, not an overload, because it would
        /// otherwise have the same signature as the five-string AddRequiredLib added in
        /// IBuilderExtendedDriverInfo3.
        /// </summary>
        IBuilderLib AddRequiredLibEx(string stLibname, string stVendor, string stVersion, string stIdentifier, string stClient);
    }

    /// <summary>
    /// Abstract base interface to build a device with extended driver info
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderExtendedDriverInfo3 : IBuilderExtendedDriverInfo2
    {
        /// <summary>
        /// Both overloads take five strings, and the fifth string means a placeholder library here
        /// but a client in AddRequiredLibEx. Passing arguments by position to the wrong method name
        /// compiles without error.
        /// </summary>
        IBuilderLib AddRequiredLib(string stLibname, string stVendor, string stVersion, string stIdentifier, string stPlaceHolderLib);
        IBuilderLib AddRequiredLibEx(string stLibname, string stVendor, string stVersion, string stIdentifier, string stClient, string stPlaceHolderLib);
    }

    /// <summary>
    /// Abstract base interface to build a device with extended driver info
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderFB
    {
        void SetInitialize(string stMethodName);
        /// <summary>
        /// The method is called at the point given by whenToCall, in the task selected by the
        /// TaskSpec member.
        /// </summary>
        void AddCyclicCall(string stMethodName, CallSpec whenToCall, TaskSpec task);
    }

    /// <summary>
    /// The members take their implicit values in declaration order, starting at zero. Inserting or
    /// reordering members changes the stored number of every member after that point, so new
    /// members belong at the end.
    /// </summary>
    public enum TaskSpec
    {
        [ReleasedEnumMember]
        EachTask,
        [ReleasedEnumMember]
        BusCycleTask,
        [ReleasedEnumMember]
        UserDefTask
    }

    /// <summary>
    /// Abstract base interface to build a device with extended driver info
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderLib
    {
        IBuilderFB AddFBInstance(string stFBName, string stBasename);
    }

    /// <summary>
    /// Abstract base interface to build a device with extended driver info
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderLib2 : IBuilderLib
    {
        /// <summary>
        /// One overload registers a normal function block together with a diagnostic one.
        /// AddFBInstanceDiag registers only a diagnostic block.
        /// </summary>
        IBuilderFB AddFBInstance(string stFBName, string stFBNameDiag, string stBasename);
        IBuilderFB AddFBInstanceDiag(string stFBNameDiag, string stBasename);
    }

    [ReleasedInterface]
    public interface IBuilderLib3 : IBuilderLib2
    {
        void LoadAsSystemLibrary(bool bEnable);
    }

    #endregion
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Abstract base interface to built up the device description xml file.
    /// </summary>
    [ReleasedInterface]
    public interface IBuilderSetExtendedDriverInfo
    {
        /// <summary>
        /// The result is the entry point for adding required libraries. Callers that need the Ex or
        /// placeholder overloads must check whether it also implements IBuilderExtendedDriverInfo2
        /// or IBuilderExtendedDriverInfo3.
        /// </summary>
        IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle);
    }
}
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    [ReleasedInterface]
    public interface IBuilderDevice5 : IBuilderDevice4
    {
        void SetHideVersion(bool bHideVersion);
        void SetHideInCatalogue(bool bHideInCatalogue);
    }
}
