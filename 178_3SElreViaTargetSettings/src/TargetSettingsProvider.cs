/*
 * Builds a catalog of target settings and serves it back by path. RegisterAllSettings first stores
 * the settings manager in _tsm. It then runs a fixed sequence of private Register* methods, each
 * of which asks that manager to create setting objects and passes them to AddSetting. The objects
 * carry a path, a default value and a description, and some calls add a component string and
 * version arguments. AddSetting files each object in one dictionary keyed by its Path and never
 * replaces an entry, so the first registration of a path wins and later ones are dropped without
 * notice. Callers read entries through GetSetting, and the Force/Unforce methods change the stored
 * objects in place.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.TargetSettings
{
	/// <summary>
	/// The class is published under the type GUID and the system-interface name given as strings
	/// here. It implements ISystemInstanceRequiresInitialization through
	/// OnAllSystemInstancesAvailable, which is the method that fills the catalog.
	/// </summary>
	[TypeGuid("{1A7DFF81-FB29-4525-A668-D0B38540BCE3}")]
	[SystemInterface("_3S.ElreVia.Core.TargetSettings.ITargetSettingsProvider")]
	public class TargetSettingsProvider : ITargetSettingsProvider3, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// This is the only store of settings, keyed by each setting's Path string. AddSetting
		/// fills it, GetSetting reads it, and ForceOverrideSetting/UnforceOverrideSetting modify
		/// the stored objects without replacing them. Because entries are only ever added, a path
		/// keeps the object that was registered first.
		/// </summary>
		private readonly LDictionary<string, IRegisteredTargetSetting> _targetSettings = new LDictionary<string, IRegisteredTargetSetting>();

		private const Version NO_VERSION = null;

		/// <summary>
		/// This is the factory for every setting object built in this class. RegisterAllSettings
		/// assigns it before any private Register* method runs, and those methods are called only
		/// from there. Each of them calls CreateSetting or CreateDynamicSection on it.
		/// </summary>
		private ITargetSettingsManager3 _tsm;

		/// <summary>
		/// This is the initialization hook of ISystemInstanceRequiresInitialization. It does
		/// nothing but forward the environment's settings manager and the current-user option root
		/// to RegisterAllSettings, so all registration happens at this point.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			// Only the HKCU root is read here. The recipe-manager defaults registered later come
			// from a helper built on this user-level key.
			RegisterAllSettings(APEnvironment.TargetSettingsMgr, APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU));
		}

		/// <summary>
		/// This method is public and takes the manager and option key as parameters, so it can be
		/// called outside OnAllSystemInstancesAvailable. A second call replaces _tsm but adds
		/// nothing new for paths already present, because AddSetting keeps the first object
		/// registered for each path.
		/// </summary>
		public void RegisterAllSettings(ITargetSettingsManager3 tsm, IOptionKey rootOptionKeyUser)
		{
			// This assignment must come before the Register* calls. Every one of them dereferences
			// _tsm, and a null field would throw a NullReferenceException on the first
			// CreateSetting.
			_tsm = tsm;

			// The order of these groups decides which object wins if two groups register the same
			// path. For example, RegisterTaskSettings registers
			// runtime_features\cycle_control_in_iec, a path in the runtime_features space that
			// RegisterRuntimeSettings also fills. A clash would keep whichever registration runs
			// first.
			RegisterRuntimeSettings();
			RegisterMemorySettings();
			RegisterVisuSettings();
			RegisterCodeGenSettings();
			RegisterTraceSettings();
			RegisterAlarmSettings();
			RegisterTrendSettings();
			RegisterTaskSettings();
			RegisterSymbolConfigSettings();
			// Only this group takes an argument. The helper is built from the user option key, and
			// its property values become the default values of several RecipeManager settings. A
			// fresh helper is created on every RegisterAllSettings call.
			RegisterRecipeManSettings(new RecipeManOptionsHelper(rootOptionKeyUser));
			RegisterOnlineManagerSettings();
			RegisterDeviceSettings();
			RegisterImagePoolSettings();
			RegisterODXSettings();
			RegisterLibraryManagementSettings();
			RegisterSoftMotionSettings();
			RegisterOPCUASettings();
			// This overload is called with an empty string and a null before the Version, so the
			// version lands in the second of two version positions. Other calls in this class put
			// a single Version right after the component string instead.
			AddSetting(_tsm.CreateSetting(@"gvl_editor\extended_persistent_variables", true, "The new persistent variable list with automatic insertion of dummy variables, and automatic reordering of variables", "", null, new Version(3, 5, 1, 0)));
			// The default is the int literal 3. GetSetting(path, override) compares defaults with
			// object.Equals, which is false for a boxed 3 against a boxed 3L or the string "3".
			// Passing either of those as the override would therefore yield a copy instead of the
			// stored object.
			AddSetting(_tsm.CreateSetting(@"dataserver\defaultstdplccommunicationtype", 3, "This value specifies the default communication type used by standard datasources. At the moment the following values are supported:\r\n0 -> explicitly assigned ELREVIA device address, 1 -> Explicitly configured network scan, 2 -> automatic configuration of\r\nthe device address, 3 -> Automatic configuration of the network scan [Default]"));
			// An empty string is registered as the default rather than null. With the two-argument
			// GetSetting, an override of "" returns the stored object, while an override of null
			// yields a copy, because object.Equals("", null) is false.
			AddSetting(_tsm.CreateSetting(@"dataserver\protocolsupport", "", "This value specifies the communications protocols that a dataserver plc can use to communication with a plc of the current type. \r\nThe value is a comma separated list of protocol identifiers. If no dataserver connection is supported at all, specify \"none\"."));
			// The description sets runtime-dependent defaults in prose, but the registered default
			// is simply false. Nothing in this class varies the value by runtime version.
			AddSetting(_tsm.CreateSetting(@"dataserver\supportedbydevice", false, "If this value is set to true, then it is possible to insert dataserver objects below plcs of this device type. Otherwise, no \r\ndataserver objects can be inserted and applications that try to use the dataserver anyway will generate compile errors.\r\nPlease remark: Using runtime versions < 3.5.9.20 a default of true is assumed for compatibility reasons. Starting with runtime version 3.5.9.20 a default\r\nof false will be assumed so device descriptions must explicitly activate the dataserver."));
			//V3.5.10.0
			AddSetting(_tsm.CreateSetting(@"datasources\supportedbydevice", false, "If this value is set to true, then it is possible to insert a datasources object below plcs of this device type. Otherwise, no \r\ndatasources object can be inserted and applications that try to use datasources anyway will generate compile errors.\r\nStarting with compilerversion V3.5.10.0, this setting is used instead of dataserver\\\\supportedbydevice.", "", null, new Version(3, 5, 10, 0)));
			// This call passes "CmpPlcHandler" in the component-string position, so unlike its
			// neighbour it has a non-empty component argument together with the version.
			AddSetting(_tsm.CreateSetting(@"datasources\supportssymbolicdriver", false, "If this value is set to true, then it is possible to insert a datasource object of type 'ELREVIA Symbolic' below datasources. Otherwise, no \r\ndatasource object of this type can be inserted and applications that try to use this type of datasource anyway will generate compile errors.", "CmpPlcHandler", null, new Version(3, 5, 10, 0)));
			// CreateDynamicSection registers only the section path networkvariables\protocols,
			// with the long text as its description. None of the child settings shown in the
			// example XML (numofprotocols, protocol1 and so on) is registered in this class, so
			// each of them has no entry of its own for GetSetting to find.
			AddSetting(_tsm.CreateDynamicSection(@"networkvariables\protocols", @"
Network variables can be used for data exchange between two or several PLCs, currently possible for 
UDP networks. The values of the variables are exchanged automatically via broadcast telegrams. 
These services are not confirmed by the protocol, which means that it is not checked, whether a 
message is received by the addressee. The exchange of network variables is a 1 (sender) to n 
(recipients) – connection. Network Variables must be defined in fix variables lists as well in the sender 
as in the receiver devices and their values will be transmitted via broadcasting. 
In sub-section “networkvariables” of <ts:TargetSettings…> the following settings concerning the 
support of this functionality can be defined:
Example:
<ts:section name=""networkvariables"">
	<ts:section name=""protocols"">
		<ts:setting name=""numofprotocols"" type=""integer"" access=""visible"">
			<ts:value>1</ts:value>
		</ts:setting>
		<ts:section name=""protocol1"">
			<ts:setting name=""protocolname"" type=""string"" access=""visible"">
				<ts:value>UDP</ts:value>
			</ts:setting>
			<ts:setting name=""library"" type=""string"" access=""visible"">
				<ts:value>NetVarUdp</ts:value>
			</ts:setting>
			<ts:setting name=""libraryversion"" type=""string"" access=""visible"">
				<ts:value>*</ts:value>
			</ts:setting>
			<ts:setting name=""packetsize"" type=""integer"" access=""visible"">
				<ts:value>256</ts:value>
			</ts:setting>
			<ts:setting name=""max-num-sender"" type=""integer"" access=""visible"">
				<ts:value>2</ts:value>
			</ts:setting>
			<ts:setting name=""max-num-receiver"" type=""integer"" access=""visible"">
				<ts:value>2</ts:value>
			</ts:setting>
			<ts:setting name=""max-gvl-size"" type=""integer"" access=""visible"">
				<ts:value>5</ts:value>
			</ts:setting>
				<ts:setting name=""min-interval"" type=""string"" access=""visible"">
			<ts:value>T#50ms</ts:value>
			</ts:setting>
				<ts:setting name=""max-interval"" type=""string"" access=""visible"">
			<ts:value>T#100ms</ts:value>
			</ts:setting>
		</ts:section>
	</ts:section>
</ts:section>
ts:section
""networkvariables""    Network Variables section 
ts:section ""protocols""           Network Protocols section  
-	ts:setting ""numofprotocols""	Number of supported protocols (currently 1, because only UDP is supported)
-ts:section	""protocol<n>""     Protocol section   
	-ts:setting  ""protocolname""    Name of the protocol 
	-ts:setting  ""library""         Name of needed library (must be installed)  
	-ts:setting  ""libraryversion""		Version of above specified library
										Note: This must not be set to a fix version, but 
										for the newest (-> it must be set to ""*""). All 
										other settings may lead to problems with the current project.
	-ts:setting  ""packetsize""			Size of packets of the resp. protocol (UDP: 256)
	-ts:setting  ""max-num-sender""		Maximal number of GVLs of an application that can be send 
	-ts:setting  ""max-num-receiver""	Maximal number of GVLs of an application that can be received
	-ts:setting  ""max-gvl-size""		Maximal number of bytes that can be send with one network variable list (limits the number of variables)
	-ts:setting  ""min-interval""		The minimum transmission time that can be configured 
	-ts:setting  ""max-interval""		The maximum transmission time that ca be configured
"));
			// The default is the string form of Guid.Empty, not a Guid value, so comparisons
			// against this default are string comparisons. This call puts the Version directly
			// after the component string, so it fills the first version position.
			AddSetting(_tsm.CreateSetting(@"runtime_features\csource_cmp_builder_guid", Guid.Empty.ToString(), @"The Guid of a PlugIn implementing ICSourceComponentBuilder", "CmpApp, CM, Support for dynamic module loading", new Version(3, 5, 6, 0)));
		}

		/// <summary>
		/// Both entries are dynamic sections. Their sub-keys, one per placeholder or blacklisted
		/// library according to the description, are not registered individually here.
		/// </summary>
		private void RegisterLibraryManagementSettings()
		{
			// Only library-management\placeholder-libraries itself becomes a key in the
			// dictionary. A path such as
			// library-management\placeholder-libraries\MyPlaceholderName is not registered by this
			// call.
			AddSetting(_tsm.CreateDynamicSection(@"library-management\placeholder-libraries", @"One sub-entry for each placeholder, e.g. key = library-management\placeholder-libraries\MyPlaceholderName, value = My Library, 1.0.0.0 (My Company)"));
			AddSetting(_tsm.CreateDynamicSection(@"library-management\blacklisted-libraries", @"This setting can be used to prevent libraries from being added to the library manager of the related device. One sub-entry for each library that is blacklisted, e.g. key = library-management\blacklisted-libraries\MyLibrary, value = MyLibrary, * (MyCompany)"));
		}

		/// <summary>
		/// Registers two path families, deviceconfiguration\ and logical-devices\, from a single
		/// method. The values are mostly boolean flags plus a few integers and strings. None of
		/// these calls passes a component string or a version.
		/// </summary>
		private void RegisterDeviceSettings()
		{
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\simulation-disabled", false, "disables simulation mode"));
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\scan-factory-guid", "", @"For one implementation of the scan functionality. The class with the given type Guid must implement the interface IScannerGateway"));
			// This path is a regular string literal with an escaped backslash, so its text,
			// deviceconfiguration\enablePlcOptionsStopProgram, is the same as a verbatim @"..."
			// path. Keys are matched on that resulting text, not on how the literal is written.
			AddSetting(_tsm.CreateSetting("deviceconfiguration\\enablePlcOptionsStopProgram", true, "If set to false then the 'execute program' entry in the combo box for behaviour of the outputs from run to stop is hidden."));
			AddSetting(_tsm.CreateSetting("deviceconfiguration\\enableAdditionalSettings", false, "If set to true then an additional option is available in the plc settings. A force flag and value is created for every IO-channel to force the IOs by the HMI"));

			// The description begins with a type note, "type: boolean; True or 1". The registered
			// default is still a C# bool, so object.Equals against an int 1 override in GetSetting
			// is false and produces a copy.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\update-only-device-version", false, @"type: boolean; True or 1: 
Update of the device update is only possible with different versions of exactly this device. 
False: Also updating to a different device is possible (e.g. changing from EtherCAT to CAN)"));

			// The default is 0, and the description ties a non-zero value to an error message. For
			// a maintainer, 0 is the only value registered here, and no limit check is done in
			// this class.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\maxLogicalInputBitSize", 0, @"Setting for the main PLC device description: Number of maximum of input bits for logical devices. If limit is reached then the error
'Logical inputs maximum size exceeded !' is shown"));
			// This is the output-side twin of maxLogicalInputBitSize, with the same int default of
			// 0 and the same registration pattern.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\maxLogicalOutputBitSize", 0, @"Setting for the main PLC device description: Number of maximum of output bits for logical devices. If limit is reached then the error
'Logical outputs maximum size exceeded !' is shown"));
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\Multiple-mappable-allowed", false, @"type: boolean; TRUE or 1: 
It is allowed to map a sub element of a bitfield type even when the basic element is mapped (multiple mapping). 
However a warning will appear while compiling.
Default: false"));
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\updateAllToEqualVersion", false, @"type: boolean; True or 1: 
The device gets updated recursively. All devices below the plc get updated to the same version as the plc. 
For each device a message gets added, whether the update was successful or not."));
			// The default is false, matching the behaviour the description gives for older
			// versions. The example in the text uses %QB0 in tasks 1 and 2.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\ShowMultipleTaskMappingsAsError", false, @"Type: Boolean; True
The compiler will show an error if same inputs or outputs are used in more then one task. 
Example if %QB0 is used in task 1 and 2 then the error message is shown when generating code.
False: No error is show as with older versions.
Default: false"));

			// The description's example shows how true changes the listing. With false, %IX0.0
			// through %IX0.7 come first. With true, %IX1.0 through %IX1.7 come first, so the two
			// bytes of the word swap places in the displayed order.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\Pritatro-bitfields", false, @"Type: boolean; TRUE or 1: Bits in all bitfields of this device  are organized according Pritatro byte order.
It will only change the displayed addresses in the io-mapping tab for WORD, DWORD or LWORD bitfield parameters.
The sub element addresses are swapped as necessary for big endian systems.
Example:
With setting false or 0:
%IW0
%IX0.0
..
%IX0.7
%IX1.0
..
%IX1.7

With setting true or 1:
%IW0
%IX1.0
..
%IX1.7
%IX0.0
..
%IX0.7
"));

			// The description lists several fixed parameter IDs. This class only registers the
			// boolean flag with default false and does not create or check those parameters.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\enableAdditionalParameters", false, @"Type: boolean; TRUE or 1: 
Additional parameters are automatically created for all devices downloaded to the runtime system. 
Parameter with ID 0x70000010 contains the device name as in the device tree.
Parameter with ID 0x70000011 contains the hashcode of the device identification and is used in the extended online config mode: 
If already an application is on the PLC, the user gets a dialog, where he can choose between connecting to the PLC via “Parameter mode” and via “Application mode”. 
Parameter mode: The project structure on the PLC will be compared with that in the project, and if there is no mismatch, a connection to the PLC will be established. In the generic parameter editor dialog the parameters can be read and written. Applications keep untouched. 
Application mode: The “online configuration mode” will be established, i.e. an implicit application will be generated on the device for test purposes. No real application program must be downloaded.
Parameter with the ID 0x70000012 constains the setting UpdateIoInStop for the plc device
FALSE or 0: No additional parameters are created and no “Parameter mode” available (like if you choose “online config mode” when there is no application on the PLC)"));
			// This setting depends on enableAdditionalParameters, according to its text. The two
			// are registered independently, and no dependency between them is enforced here.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\skipAdditionalParametersForEmptyConnectors", false, @"Type: Boolean; True or 1: 
for connectors with no parameters there will be no additional parameters if setting “enableAdditionalParameters” is set. 
This will reduce the amount of download parameters and therefore the size of the plc boot project.
False or 0: Behaviour as with old versions. For all connectors the additional parameters are created."));
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\createBitChannels", false, @"type: boolean; TRUE or 1: 
All integer data-types in the device configuration description (example std:DINT) will be created with bit channels below the standard data type. 
Can be used in device descriptions of bus systems which are not supporting bit channels"));
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\hideIoFbInstances", false, @"Type: Boolean, true or 1. 
Function block instances are hidden for the input assistant (attribute ‘hide’) is set to all instances for devices.
False or 0 (default): Function block instances are shown for input assistant."));
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\MapAlwaysIecAddress", false, @"Type: Boolean, true or 1:
IoDrvReadInputs and IoDrvWriteOutputs are always copying to input %I or output %Q space. 
The mapping to the existing variables is done in functions afterreadinputs or beforewriteoutputs.
SysMem library must be included in the library manager because if a structured parameter is mapped SysMemCpy 
is used to transfer the data from % to the existing variable.
It the setting is enabled IO drives could optimize the coping of data in IoDrvReadInputs and IoDrvWriteOutputs 
by copying the complete data with one SysMemCpy because the IO-driver must not handle each mapping entry separately.
False or 0 (default):
Standard behavior as in old versions."));

			// This is one of the device flags registered with default true. The description calls
			// true the value used when the target-settings section is absent, which matches the
			// registered default.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\mapping-changeable", true, @"True or 1: if mapping could be changed between creating new variable and map to existing variable is possible. 
(Default, if section “target settings” is not available in the device description)
False: Only creating new variable is possible (behaviour like ELREVIA V2.x)"));
			// The default is true, so callers that read DefaultValue get true unless a forced
			// value or an override is applied.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\manual-address-allowed", true, @"True or 1 (default): the iec address in the io mapping tab could be changed and the address is set to an fixed value.
false or 0: The iec address is not changeable."));
			// Union-root-editable, Basetype-mappable and Bitfield-mappable all default to true and
			// are registered in a row. Each is an independent key.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\Union-root-editable", true, @"Type: boolean; TRUE or 1: Also the root element of union elements, 
which are defined as IO channels in the IO mapping dialog of the device editor, can be mapped (default); 
if FALSE, only the sub-elements are mappable"));
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\Basetype-mappable", true, @"Type: Boolean, true or 1 (default) In the io mapping all types (unions, structs) are mappable.
False or 0: The io variables without an iec base type (for example root of structs) are not mappable in the io mapping editor. 
A message is shown if the user tries to set the io mapping."));
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\Bitfield-mappable", true, @"Type: Boolean, true or 1 (default) In the io mapping the base and all bits of a bitfield type could be mapped.
False or 0: The base element of a bitfield is not mappable. Only the underlying bits could be mapped.
A message is shown if the user tries to set the io mapping."));
			// The default is false, which per the text keeps the 'Enabled 2' item available in the
			// combobox.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\RemoveAlwaysUpdateInBusTask", false, @"Type: Boolean, true or 1:  In the io mapping the item 'Enabled 2 (always in bus cycle task)' in the combobox 'Always update variables' is removed.
False or 0 (default): 'Enabled 2 (always in bus cycle task)' is available in the combobox 'Always update variables'"));

			// This starts the logical-devices\ family inside the device group. Keeping these calls
			// here places them after RegisterVisuSettings and RegisterCodeGenSettings in the
			// overall registration order.
			AddSetting(_tsm.CreateSetting(@"logical-devices\logicalmapApplicationVisible", false, @"Setting for the child device description for safety child mapping application: if true the mapping application is visible for debugging
false (default): the mapping application is hidden"));
			AddSetting(_tsm.CreateSetting(@"logical-devices\disableChildApp", false, @"Setting for the child device description for safety child mapping application:
Type: Boolean, true or 1: No child mapping application is created
False or 0 (default):  Child mapping application is created for safety plc device to copy all data from physical devices to logical devices"));
			AddSetting(_tsm.CreateSetting(@"logical-devices\createMappingInParentApp", false, @"Setting for the child device description for safety child mapping application:
Type: Boolean, true or 1: taskmapping for logical ios is created in the parent application (plc)
False or 0 (default):  taskmapping for logical ios is created in the safety mapping application"));
			// From here to watchdogTimeUnit, the defaults under logical-taskconfig are all strings
			// or bools, including the interval "t#20ms" and the priority "2".
			AddSetting(_tsm.CreateSetting(@"logical-devices\logical-taskconfig\taskName", "MapTask", @"Setting for the child device description for safety child mapping application: name of the task that is created for the safety child mapping application"));
			AddSetting(_tsm.CreateSetting(@"logical-devices\logical-taskconfig\taskPou", "MapPou", @"Setting for the child device description for safety child mapping application: Pou name of the task that is created for the safety child mapping application"));
			AddSetting(_tsm.CreateSetting(@"logical-devices\logical-taskconfig\taskEventEnable", false, @"Setting for the child device description for safety child mapping application: enable event for the created task that is created for the safety child mapping application"));
			AddSetting(_tsm.CreateSetting(@"logical-devices\logical-taskconfig\taskEvent", "", @"Setting for the child device description for safety child mapping application: for selection of the required event that is created for the safety child mapping application"));
			AddSetting(_tsm.CreateSetting(@"logical-devices\logical-taskconfig\taskInterval", "t#20ms", @"Setting for the child device description for safety child mapping application: interval of the mapping task  that is created for the safety child mapping application"));
			// The priority default is the string "2", not the int 2. GetSetting(path, 2) would see
			// object.Equals("2", 2) as false and return a duplicate whose default is the int.
			AddSetting(_tsm.CreateSetting(@"logical-devices\logical-taskconfig\taskPriority", "2", @"Setting for the child device description for safety child mapping application: priority of the mapping task  that is created for the safety child mapping application"));
			AddSetting(_tsm.CreateSetting(@"logical-devices\logical-taskconfig\watchdogEnable", false, @"Setting for the child device description for safety child mapping application: watchdog setting for the mapping task that is created for the safety child mapping application"));
			// Sensitivity, time and time unit all default to the empty string, so they stay
			// distinct from a null override in GetSetting.
			AddSetting(_tsm.CreateSetting(@"logical-devices\logical-taskconfig\watchDogSensitivity", "", @"Setting for the child device description for safety child mapping application: watchdog sensitivity of the mapping task that is created for the safety child mapping application"));
			AddSetting(_tsm.CreateSetting(@"logical-devices\logical-taskconfig\watchdogTime", "", @"Setting for the child device description for safety child mapping application: watchdog time of the mapping task that is created for the safety child mapping application"));
			AddSetting(_tsm.CreateSetting(@"logical-devices\logical-taskconfig\watchdogTimeUnit", "", @"Setting for the child device description for safety child mapping application: watchdog time unit of the mapping task that is created for the safety child mapping application"));

			// This is the last device setting. Its description text ends with a stray closing
			// parenthesis, which is part of the stored description string.
			AddSetting(_tsm.CreateSetting(@"deviceconfiguration\createInstanceVariables", false, @"Type: boolean; TRUE or 1: if attribute instanceVariable is set for a parameter then the value will be 
assigned directly to the function block instance and the parameter is not downloaded.
False or 0: default behaviour, attribute instanceVariable is ignored and parameter is downloaded to runtime system)"));
		}

		/// <summary>
		/// Registers the runtime_features\ family together with runtime_identification\version. It
		/// is called first in RegisterAllSettings, so on any shared path its objects take
		/// precedence over those of every later group.
		/// </summary>
		private void RegisterRuntimeSettings()
		{
			AddSetting(_tsm.CreateSetting(@"runtime_identification\version", "1.0.0.0", @"This is the official PELTELOR runtime version. Can be used by ELREVIA PlugIns to check available functionality of the runtime system! So this version must be adapted always, if a new firmware version is integrated on the target!"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\disable_secure_online_mode", false, @"If set to true, the secure online mode can not be de-/activated by the user. The corresponding feature on the UI is called 'Confirmed online mode'."));
			AddSetting(_tsm.CreateSetting(@"runtime_features\communication_alias_id", "", @"A string to override the real device id (e.g. '0000 0001') by a pre-configured one."));
			// The default -1 is an int. The next setting's text ties fixed_app_name to the case
			// where this value is 1.
			AddSetting(_tsm.CreateSetting(@"runtime_features\max_number_of_apps", -1, @"The maximum number of applications supported by the device"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\fixed_app_name", "", @"If max_number_of_apps = 1 then a fixed application name can be defined"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\support_user_check_functions", true, @"<TODO>"));
			// This call fills the fourth argument with a second descriptive text rather than a
			// component name, then places the Version in the first version position.
			AddSetting(_tsm.CreateSetting(@"runtime_features\interactive_login_timeout_seconds", 30, @"The timeout for interactive login. (with confirmation)", @"The OEM has to provide a component in the runtime system to handle the login requests depending on the mode.", new Version(3, 5, 5, 0)));
			// The component argument is an empty string and the Version follows directly, so it
			// sits in the first version position. The same holds for operational_mode_supported
			// and other calls of this shape.
			AddSetting(_tsm.CreateSetting(@"runtime_features\locked_mode_supported", false, @"Determines if the device supports setting the locked mode (freeze forces, breakpoints, etc.)", "", new Version(3, 5, 5, 0)));
			AddSetting(_tsm.CreateSetting(@"runtime_features\compact_download", false, @"Typically the download mode for devices with code in flash. The download service contains only the code to store to flash."));
			AddSetting(_tsm.CreateSetting(@"runtime_features\operational_mode_supported", false, @"Determines if the device supports setting the operational mode (app in RUN, no forcing, no breakpoints)", "", new Version(3, 5, 5, 0)));
			// The description says turning this on changes the other feature defaults to false.
			// The registered defaults of the following *_supported settings are still literal true
			// or false, and this class does not link them to this flag.
			AddSetting(_tsm.CreateSetting(@"runtime_features\only_explicit_features_supported", false, @"Switches off all runtime features that are not explicitly allowed (the default changes to false)"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\core_application_handling_supported", true, @"Core application support like login, logout, start, stop, etc"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\boot_application_supported", true, @"Boot application supported"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\force_variables_supported", true, @"Force variables supported"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\write_variables_supported", true, @"Write variables supported"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\connect_device_supported", true, @"Dis-/Connection to device"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\file_transfer_supported", true, @"File transfer support"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\breakpoints_supported", true, @"General support of breakpoints"));
			// data_breakpoints_supported defaults to false, while the general and conditional
			// breakpoint flags around it default to true.
			AddSetting(_tsm.CreateSetting(@"runtime_features\data_breakpoints_supported", false, @"Support of data breakpoints"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\conditional_breakpoints_supported", true, @"Support of conditional breakpoints"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\source_download_allowed", true, @"enables or disables the possibility to store the source code on the runtime"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\interactive_login_wink", false, "The feature to show the active device the user is currently logged in. Typically a blinking LED on the device.", "The OEM has to provide a component in the runtime system to handle the wink requests.", new Version(3, 5, 5, 0)));
			AddSetting(_tsm.CreateSetting(@"runtime_features\cycle_independent_monitoring_supported", true, @"Determines if monitoring is executed over several cycles if communication buffer is not sufficient"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\boot_application_online_create_supported", true, @"Boot application create online supported"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\online_change_supported", true, @"Enables or Disables online Change."));
			AddSetting(_tsm.CreateSetting(@"runtime_features\set_next_statement_supported", false, @"Enables or disables the menu 'Set Next Statement'. Default = 'false'. Not used for x86 targets."));
			// The size default is -1 as an int. Any numeric override of a different CLR type, such
			// as a long, makes GetSetting return a copy.
			AddSetting(_tsm.CreateSetting(@"runtime_features\max_source_download_size", -1, @"the maximal size of the source download file. Larger files will lead to an error at download."));
			AddSetting(_tsm.CreateSetting(@"runtime_features\login_with_outdated_code_allowed", true, @"Login with modified code."));
			AddSetting(_tsm.CreateSetting(@"runtime_features\minimal_system", false, @"Setting for tiny targets without any convenience. Like a boot loader. Do not use with a normal elrevia runtime."));
			AddSetting(_tsm.CreateSetting(@"runtime_features\simple_cycle", false, @"Connected with the Setting -> minimal_system. The taskconfig will generate a simplified cycle code without calls into the runtime system.  Do not use with a normal elrevia runtime."));
			// The Version sits in the first version position after an empty component string.
			// Compare optimized_online_change just below, where it sits in the second.
			AddSetting(_tsm.CreateSetting(@"runtime_features\cycle_control_version_2", true, @"The default is true for targets > 3.5.0.0, and should not be changed!", "", new Version(3, 5, 0, 0)));
			AddSetting(_tsm.CreateSetting(@"runtime_features\enable_breakpoint_logging", true, @"Enables a log message output at execution points. If disabled, less code will be generated"));
			// The Version follows an empty string and a null, so it is in the second version
			// position.
			AddSetting(_tsm.CreateSetting(@"runtime_features\optimized_online_change", false, @"No longer recommended!", "", null, new Version(3, 4, 3, 0)));
			AddSetting(_tsm.CreateSetting(@"runtime_features\set_active_path_for_child", "", @"If a device has a programmable child device (e.g. a 'Safety PLC'), this string identifies the additional address component for the child device (E.g. '0001') to be used when setting the active path of the parent."));
			AddSetting(_tsm.CreateSetting(@"runtime_features\optimize_io_update", false, @"IoUpdate is only done if mapping really changes. This setting is no longer necessary due to optimizations in the io-drivers. It is not recommended to use this setting."));
			// The login modes are given as 0, 1, 2 and 4 in the description. The default
			// registered here is the int 0.
			AddSetting(_tsm.CreateSetting(@"runtime_features\interactive_login_mode", 0, "The mode for to be used for logins. 0 = DISABLED (=default), 1 = ID_STRING, 2 = PRESS_KEY, 4 = BLINK.", "The OEM has to provide a component in the runtime system to handle the login requests depending on the mode.", new Version(3, 5, 5, 0)));
			AddSetting(_tsm.CreateSetting(@"runtime_features\encrypted_download_supported", false, @"Enables encryption settings in the application", "", new Version(3, 5, 0, 0)));
			AddSetting(_tsm.CreateSetting(@"runtime_features\dynamic_memory_supported", true, @"Set to false if the device does not support dynamic memory creation in IEC applications"));
			// This call passes two numeric values, -1 and 1000, before the description. Which of
			// them becomes DefaultValue is decided by the CreateSetting overload, not by this
			// class.
			AddSetting(_tsm.CreateSetting(@"runtime_features\default_dynamic_memory_size", -1, 1000, @"The default size of dynamic memory for IEC applications in bytes"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\default_for_application_info_download", false, @"The default value for the setting to download additional application info", "", new Version(3, 5, 0, 0)));
			// The description's continuation lines keep their leading spaces because the literal
			// is verbatim.
			AddSetting(_tsm.CreateSetting(@"runtime_features\disable_device_application", false, @"Type: boolean; TRUE or 1: the device does not support the DeviceApplication structure.
                  False or 0: default behavior, the user decides whether the new DeviceApplication structure
                  or the existing application structure is used in the project."));

			// The boot_project settings add a third path level under runtime_features. They are
			// registered as ordinary single paths, not as a dynamic section.
			AddSetting(_tsm.CreateSetting(@"runtime_features\boot_project\boot_project_on_download_default", false, @"The default value for the setting to create a bootproject on every download"));

			AddSetting(_tsm.CreateSetting(@"runtime_features\boot_project\boot_project_on_online_change_default", false, @"The default value for the setting to create a bootproject after every online change"));

			AddSetting(_tsm.CreateSetting(@"runtime_features\boot_project\remind_boot_project_default", false, @"The default value for the setting to remind about the boot project before closing a project"));
			// The defaults mix true and false here. The descriptions phrase values as 0 and 1, but
			// the registered types are C# bools.
			AddSetting(_tsm.CreateSetting(@"runtime_features\boot_project\support_boot_project_on_online_change", true, @"0=Setting ""Implicit boot application on online change"" is switched off and not available in the dialog"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\boot_project\boot_project_on_download_tag", false, @"1=The ""Boot application settings"" are available in the application properties dialog"));
			AddSetting(_tsm.CreateSetting(@"runtime_features\boot_project\read_only_settings", false, @"If set to 1 the boot project setting cannot be changed by the project anymore."));

			AddSetting(_tsm.CreateSetting(@"runtime_features\show-code-areas-in-memory-view", true, @"1=Show code-only areas in memory view"));
			// The description uses \r\n escapes inside a regular string, while most neighbouring
			// descriptions are verbatim strings with real line breaks. Both produce multi-line
			// text.
			AddSetting(_tsm.CreateSetting(@"runtime_features\support-multicore", false, "Defines whether the target supports multiple cores.\r\nThe setting is available from IEC code via Constants.bMulticoreSupport or by checking for compiler define \"IsMulticoreSupported\"."));

			AddSetting(_tsm.CreateSetting(@"runtime_features\enforce_encrypted_communication", false, @"Defines whether the device demands usage of encrypted communication.
If this setting active, changing the according options in the communicationsettings of the device will be disabled."));

			AddSetting(_tsm.CreateSetting(@"runtime_features\preselect_encrypted_communication", false, @"Defines if encrypted communication is preselected when the device is inserted. The setting may be changed by the user.
"));
			// The Version follows an empty component string and a null, so it fills the second
			// version position.
			AddSetting(_tsm.CreateSetting(@"runtime_features\preserving_persistent_vars_loading_offline_bootapp_supported", false, "When enabled the runtime supports preserving the values of persistent variables when replacing the current application using an offline boot application.\r\nThis requires providing an additional file containing a list of checksums against which the current content of the persistent memory can be matched.", "", null, new Version(3, 5, 18, 0)));
			// The Version comes right after the empty component string, so it fills the first
			// version position.
			AddSetting(_tsm.CreateSetting(@"runtime_features\online_configuration_change_licensed", false, @"When enabled, then online configuration changes of IO - configuration, alarm manager, datasources etc. are supported.
When disabled, modifications of the covered functionality can only be transferred by download.
This target setting guides the IDE in the decision whether an online change can be offered or a download is forced.
Please remark that the according license is required on the PLC for this feature to work!", "", new Version(3, 5, 21, 0)));
		}

		/// <summary>
		/// Registers memory-layout\ settings, from fixed sizes and alignment up to the static-area
		/// and per-area templates. Several descriptions state that the application may override the
		/// effective value, and that override is not handled by this class.
		/// </summary>
		private void RegisterMemorySettings()
		{
			// Worked from the description: with true, %MW10 sits at byte offset 10. With false,
			// word 10 sits at byte offset 10 × 2 = 20, which is the registered default behaviour.
			AddSetting(_tsm.CreateSetting(@"memory-layout\byte-addressing", false, "determines whether the direct addresses with % is addressing bytes or words in the memory. E.g with this setting true, the address %MW10 is at byte offset 10 in memory. With this setting false, the address is at byte offset 20 in memory (default, and recommended)."));
			// Per the description, with true, %MX5.7 lies in word 5, which is byte offset 5 × 2 =
			// 10. With false it lies in byte 5.
			AddSetting(_tsm.CreateSetting(@"memory-layout\bit-word-addressing", false, @"Determines whether direct addressed bits are located in words. 
E.g. with this setting true, the address %MX5.7 is located in WORD 5 at byte offset 10.
With this setting false, the address is located in byte 5.
IMPORTANT:  This setting may be overriden by the application, 
check ILMPouSet.MemorySettings for the effective value."));
			AddSetting(_tsm.CreateSetting(@"memory-layout\memory-size", 4096, @"Size of %M-addresses in runtime.
IMPORTANT:  This setting may be overriden by the application, 
check ILMPouSet.MemorySettings for the effective value."));
			AddSetting(_tsm.CreateSetting(@"memory-layout\output-size", 4096, @"Size of %Q-addresses in runtime.
IMPORTANT:  This setting may be overriden by the application, 
check ILMPouSet.MemorySettings for the effective value."));
			AddSetting(_tsm.CreateSetting(@"memory-layout\input-size", 4096, @"Size of %I-addresses in runtime.
IMPORTANT:  This setting may be overriden by the application, 
check ILMPouSet.MemorySettings for the effective value."));
			// The retain size default is also 4096. The text says the static-area settings further
			// down take its place when used.
			AddSetting(_tsm.CreateSetting(@"memory-layout\retain-size", 4096, @"Size of retain-addresses. Is superseded when using -> static-area."));
			AddSetting(_tsm.CreateSetting(@"memory-layout\retain-in-own-segment", true, @"If false, retains are allocated in normal memory. Only to use if whole data area is retained."));
			// The default 8 is the value marked [Default=8] in the description. The text describes
			// both 4 and 8 as alignment choices.
			AddSetting(_tsm.CreateSetting(@"memory-layout\pack-mode", 8, @"The pack-mode.
4= structures are created 4 - byte - aligned, i.e.: 
BYTE on BYTE limits 
WORD on WORD limits 
DWORD on DWORD limits 
LINT on DWORD limits 
8= structures are created 8 - byte - aligned, i.e.: 
BYTE on BYTE limits 
WORD on WORD limits 
DWORD on DWORD limits 
LINT on LINT limits  
[Default=8]  
Within a structure, bytes are aligned to byte limits, words to word 
limits etc. 
On the other hand a variable of type of a structure will be aligned to 
the limit of the biggest non - structured data type which is contained. 
"));
			AddSetting(_tsm.CreateSetting(@"memory-layout\stack-alignment", 4, @"Alignment of the stack during function calls"));
			// The default is int.MaxValue, 2147483647. The description speaks of 0xffffffff, which
			// does not fit in an int, so the registered default is a different number from the one
			// named in the text.
			AddSetting(_tsm.CreateSetting(@"memory-layout\code-segment-size", int.MaxValue, @"
Use this setting if your controller has segmented code. A POU may 
not grow larger than one code segment, and is never placed over 
segment borders.  No entry or value 0xffffffff is interpreted as «  no 
segmentation  »."));
			// This uses the same int.MaxValue default and segment wording as code-segment-size,
			// but for data.
			AddSetting(_tsm.CreateSetting(@"memory-layout\data-segment-size", int.MaxValue, @"
Use this setting if your controller has segmented data. One variable 
may not grow larger than one data segment, and one variable is 
never placed over segment borders. No entry or value 0xffffffff is 
interpreted as «   no segmentation  ».   
"));
			AddSetting(_tsm.CreateSetting(@"memory-layout\additional-areas", true, @"
TRUE : additional areas will be used for online change, if code or 
data exceeds the memory in the specified areas.
"));
			AddSetting(_tsm.CreateSetting(@"memory-layout\dynamic-retain", false, @"
superseded by -> static-area.
"));
			AddSetting(_tsm.CreateSetting(@"memory-layout\dynamic-persistent", false, @"superseded by -> static-area."));
			// The default prolog size is 0. Per the text, a non-zero value reserves that many
			// bytes at the start of each code area, and the text names 12 bytes for the case it
			// describes.
			AddSetting(_tsm.CreateSetting(@"memory-layout\code-segment-prolog-size", 0, @"If this  value is != 0, the specified size at the beginning of each code 
area is not used for allocation of IEC- Code. Thus the runtime 
system is free to add specific code in this place. 
At the moment this setting is only used for ARM- Targets, in this 
case the prolog contains a jump to the breakpoint handling routine 
in the runtime system. The prolog must have a size of 12 bytes, 
if it is smaller code of the IEC app is overwritten.
The code patched for Breakpoints is a jump to offset 0 in the area. 
Therefore we can avoid Exception handling 
for handling breakpoints."));
			// This connects to runtime_features\compact_download registered in
			// RegisterRuntimeSettings, but only through the description. The two keys are
			// independent entries.
			AddSetting(_tsm.CreateSetting(@"memory-layout\code-segment-header-size", 0, @"
With the setting -> compact-download, a header will be generated in the code segment. With this setting the size of this header is fixed.
Some codegenerators need a fixed header size for each memory segment containing code. (E.g. this is necessary for ARM-targets).
"));
			AddSetting(_tsm.CreateSetting(@"memory-layout\online-change-in-own-segment", false, @"Deprecated"));
			AddSetting(_tsm.CreateSetting(@"memory-layout\bit-byte-addressing", false, @"Deprecated"));
			// This is another int.MaxValue default, used here as the whole-memory total.
			AddSetting(_tsm.CreateSetting(@"memory-layout\maximum-data-and-code-size", int.MaxValue, @"The whole amount of all data and code on the runtime system."));
			// The default -1 is the value the description calls 'to ignore'. The description uses
			// 2 as its example value.
			AddSetting(_tsm.CreateSetting(@"memory-layout\minimal-structure-granularity", -1, @"Special setting for Tricore 
Tricore EABI documentation:  
Padding must be applied to the end of a union or structure to make 
its size a multiple of the alignment.   
 ... To facilitate copy operations, any structure larger than 1   Byte 
must have a minimum 2 Byte alignment, even if its only members 
are byte elements  
i.e: set minimal - structure - granularity to 2 in this case 
Default: - 1 (value to ignore)"));
			// Only the boolean is registered. The long example XML in the description, with its
			// areas section, is text and does not create the area settings. Those are registered
			// separately below with an area_{0} path.
			AddSetting(_tsm.CreateSetting(@"memory-layout\constants-in-own-segment", false, @"
1= constants of type userdef, array or string will be located in a 
defined code area.  
Notes:   
1. only constant initial values are  allowed  for those variables   
2. the initial value of these variables will be downloaded as an array of bytes 
together with the  program  code 
3. there is no code for initialization of these variables, i.e .   a reset will not change 
these variables   after they e.g. have been changed by wrong usage of pointers. 
4. The setting with compiler version >=3.4.4.10 effects that all  variables that are 
initialized with attribute ‘blob_init_const’ get allocated to the area with the constant 
section flag.   
 
Example:  
With the following memory-layout in the target settings, all constant arrays will be 
located to area 1 (same as code), all non-constant variables will be located to area 
0:  
<ts:section name=""memory-layout"">   
               [...]   
   <ts:setting name=""constants -in -own -segment"" type=""boolean"" access=""visible"">   
   <ts:value>true</ts:value>  
   </ts:setting>   
         <ts:section name=""areas"">  
         <t s:setting name=""number"" type=""integer"" access=""visible"">  
         <ts:value>4</ts:value>  
       </ts:setting>   
          <ts:section name=""area_0"">   
          <! --   Global data memory -- >   
          <ts:setting name=""flags"" type=""integer"" access=""visible"">   
              <ts:value>0xfe9d</ts:value>   
      </ts:setting>   
           <ts:setting name=""minimal -area -size"" type=""integer"" access=""visible"">   
               <ts:value>0x100000</ts:value>  
           </ts:setting>   
           <ts:setting name=""allocation-plus -in -percent"" type=""integer"" 
access=""visible"">  
                 <ts:value>30</ts:value>   
           </ts:setting>   
           </ts:section>   
           <ts:section name=""area_1"">   
             <! --   Global code and constant memory -- >   
   PELTELOR-Smart Software Solutions GmbH      Page 113   of 208  
ELREVIAControlV3_Manual.doc 
tech_doc _e.do c /  V1.2 
ELREVIA Control V3 Manual 
XML Tag   Description  
          <ts:setting name=""flags"" type=""integer"" access=""visible"">   
              <ts:value>0x0042</ts:value>  
           </ts:setting>   
           <ts:setting name=""minimal -area -size"" type=""integer"" access=""visible"">   
              <ts:value>0x100000</ts:value>  
           </ts:setting>   
            <ts:setting name=""allocation-plus -in -percent"" type=""integer"" 
access=""visible"">  
              <ts:value>30</ts:value>   
           </ts:setting>   
           </ts:section>    
           <ts:section name=""area_2"">   
           <! --   RETAIN memory  -- >   
           <ts:setting name=""flags"" type=""integer"" access=""visible"">  
                <ts:value>0x0020</ts:value>  
           </ts:setting>   
           <ts:setting name=""minimal-area -size"" type=""integer"" access=""visible"">   
                <ts:value>0x1000</ts:value>  
           </ts:setting>   
           <ts:setting name=""allocation-plus -in -percent"" type=""integer"" 
access=""visible"">  
                <ts:value>20</ts:value>   
           </ts:setting>   
           </ts:section>   
           <ts:section name=""area_3"">   
           <! --   PERSISTENT RETAIN memory -- >   
           <ts:setting name=""flags"" type=""integer"" access=""visible"">   
              <ts:value>0x0120</ts:value>  
           </ts:setting>   
           <ts:setting name=""minimal -area -size"" type=""integer"" access=""visible"">   
              <t s:value>0x1000</ts:value>  
        </ts:setting>   
        <ts:setting name=""allocation -plus -in -percent"" type=""integer"" access=""visible"">  
              <ts:value>20</ts:value>   
        </ts:setting>   
        </ts:section>   
   </ts:section>   
</ts:section>"));

			// The size defaults to -1. Per the text, persistent data grows upward from 0 and
			// retain data grows downward from the area size. A worked case of its 24-byte note: a
			// controller with 0x10000 (65536) bytes of retain SRAM would have 65512 entered here.
			AddSetting(_tsm.CreateSetting(@"memory-layout\static-area\size", -1, @"
The static area is a new possibility to define an area for both: retain and persistent 
data. (for runtime systems > 3.5.2.0) If the memory- management contains a static- area, this area 
will replace any area containing Retain or Persistent data. The only 
settings that are possible for this area is size and address. The 
area will then allocate memory for persistent variables and retain 
variables. Persistent Variables are allocated with rising addresses.

and start at 0. Retain variables are allocated with falling 
addresses starting at Area - SIZE. 
Since this setting is evaluated from elrevia- versions >= 3.5.2.0, 
you may keep the old area definitions in the areas section for 
compatibility with previous elrevia versions. In the order of areas, 
the static area will be inserted last! 

(this is also the reason why the static area is not part of the ""normal"" area list: old versions of elrevia would interpret the static-area wrongly.)

Example: 
<ts:section name=""static-area""> 
<ts:setting name=""size"" type=""integer "" access=""visible ""> 
  <ts:value>0x10000 </ts:value> 
</ts:setting> 
<ts:setting name=""start -address "" type=""integer "" 
access=""visible ""> 
  <ts:value>0xba5eadd </ts:value> 
</ts:setting> 
</ts:section> 
 
You should use this possibility, if the device is not suitable for 
handling several applications with retain variables. Then you can 
set the size to the maximum possible amount of retain data.

This setting is the size of the static area, this size will be allocated on the 
controller for each application, despite the actual need of the 
application. If the application defines more retain and persistent 
data than available, the compiler will generate an error. 
IMPORTANT:  If retains are stored in an SRAM or NVRAM in the 
controller, a value that is 24 bytes less than the value actually 
available in the controller must be specified here! This is used for 
saving an ID in the retain memory through which consistency of the 
retain data with respect to the IEC application can be ensured.
IMPORTANT:  This setting may be overriden by the application, check ILMPouSet.MemorySettings for the effective value. 
"));
			// The default start address is 0, registered as an int alongside the size.
			AddSetting(_tsm.CreateSetting(@"memory-layout\static-area\start-address", 0, @"The start - address of the static memory, if applicable. Do not define 
this setting, if the address is not the same on each device at any 
time. Without a start - address, relocation information will be 
generated along with the code, to relocate address accesses on 
the controller after download."));
			// This is a boolean flag that gates user editing of the static-area size, with default
			// false.
			AddSetting(_tsm.CreateSetting(@"memory-layout\static-area\allow-user-defined-size", false, @"Indicates whether the user can modify the static area size
in the application memory settings."));

			//new areas sections
			AddSetting(_tsm.CreateSetting(@"memory-layout\areas\number", 0, @"The number of areas on the device"));
			// The path text contains the literal {0}. It is registered as a single key with that
			// text, so GetSetting only finds it when given exactly the same string. The default -1
			// is an int, and the flag values live in the description.
			AddSetting(_tsm.CreateSetting(@"memory-layout\areas\area_{0}\flags", -1, @"This setting defines what kind of data is located in this area. The 
following values are possible:
Data       =   0x1, // “normal” data
Constant   =   0x2, // constant data
Input      =   0x4, // input segment (%I)
Output     =   0x8, // output segment (%Q)
Memory     =  0x10, // memory segment (%M)
Retain     =  0x20, // retain segment 
Code       =  0x40, // code 
Persistent = 0x100, // persistent data"));
			// The default 4 matches the DynamicSize = 0x4 value quoted in the description.
			AddSetting(_tsm.CreateSetting(@"memory-layout\areas\area_{0}\area_flags", 4, @"What kind of area is to allocate. There are two possibilities: 
// this is the setting for an area that is   
// allocated dynamically on the runtime system  
//  its size is typically not fixed. This is the 
// default 
DynamicSize = 0x4,  
// setting for a n   area  of fixed size, and with  
// fixed address . Use this setting only if you  
// have a reserved area for your data and the   
// code should not be relocated. This  setting 
// does not work with multiple applications! 
Fixed = 0x10,"));
			// The default 1048576 is 2^20 bytes. The description's 24-byte retain note and 44-byte
			// persistent note apply to the value a device description enters, not to anything
			// computed here.
			AddSetting(_tsm.CreateSetting(@"memory-layout\areas\area_{0}\minimal-area-size", 1048576, @"The minimal size of the area, despite of the needed memory.  
(additional size will be used for online changes). 
IMPORTANT:  If this area has the Retain flag and if retains are 
stored in an SRAM or NVRAM in the controller, a value that is 24 
bytes less than the value actually available in the controller must be 
specified here! This is used for saving an ID in the retain memory 
through which consistency of the retain data with respect to the 
IEC application can be ensured. For persistent variables, the actual 
available size for the program is 44 Bytes less than the specified 
size, these bytes are used for identification information!"));
			// This is the maximum counterpart to minimal-area-size, with default int.MaxValue.
			AddSetting(_tsm.CreateSetting(@"memory-layout\areas\area_{0}\maximal-area-size", int.MaxValue, @"The maximal size of the area. If more space is re quired and no 
other area can be used, an error will be displayed  "));
			// Worked with the description's formula and these defaults: for 1000 bytes needed,
			// TestSize = 1000 + 1000 × 30 / 100 = 1300. Size = MIN(MAX(1048576, 1300), 2147483647)
			// = 1048576, so the minimum governs until the needed size exceeds about 806600 bytes.
			AddSetting(_tsm.CreateSetting(@"memory-layout\areas\area_{0}\allocation-plus-in-percent", 30, @"The size allocated for the area will be this percentage larger than 
required for the data. 
Thus, the calculation of the area size is this: 
TestSize := neededsize + neededsize * allocation - plus/100; 
Size := MIN(MAX(minimalsize, TestSize), maximalsize) 
Any additional size in the area will be used for online changes, as 
long as possible .  "));
			// The default -1 falls outside the description's 'If > 0' case. In the description's
			// example, minimal and maximal sizes are both 0x20000 (131072) and 0x10000 (65536) is
			// available, so half of the fixed area is left for online-change room.
			AddSetting(_tsm.CreateSetting(@"memory-layout\areas\area_{0}\available-area-size", -1, 
                @"If > 0: this is the maximal size that is available for download, this is the total amount of data, that will be allowed for download or online change. Any additional size is only for fragmentation.
This is a new option for areas. The area should be of a fixed size. E.g: 
<ts:section name=""area_1""> 
<!-- Global code memory --> 
<ts:setting name=""flags"" type=""integer"" access=""visible""> 
<ts:value>0x0040</ts:value> 
</ts:setting> 
<ts:setting name=""minimal-area-size"" type=""integer"" access=""visible""> 
<ts:value>0x20000</ts:value> 
</ts:setting> 
<ts:setting name=""maximal-area-size"" type=""integer"" access=""visible""> 
<ts:value>0x20000</ts:value> 
</ts:setting> 
<ts:setting name=""available-area-size"" type=""integer"" access=""visible""> 
<ts:value>0x10000</ts:value> 
</ts:setting> 
<ts:setting name=""allocation-plus-in-percent"" type=""integer"" access=""visible""> 
<ts:value>0</ts:value> 
</ts:setting> 
</ts:section> 

Then the available size will be checked for each download and online change. In the upper example, the code size is not allowed to increase the 0x10000. The additional size is only allowed for online changes. 
If a POU is changed by online change, the code is allocated for the old and the new POU, but the calculated size is only considering the new POU. 

Thus you avoid the situation, that an online change is not possible, but a Download would be possible. 
Note that the code calculation is not 100 % correct. There might be minor differences between the code size calculated at online change, and the code size really used for download. "));
			// The start address defaults to 0, under the same area_{0} template key scheme as its
			// siblings.
			AddSetting(_tsm.CreateSetting(@"memory-layout\areas\area_{0}\start-address", 0, @"Only used for Areas with Flag “FixedSize”!  
The start address for the area as used on the runtime system. If 
the area contains data (variables), any reference in code to this will 
not be relocated on the runtime system, but will contain the correct 
address. "));
			// The default 0 is an int. The companion external-call setting and the
			// recursion-warning flag follow as separate keys.
			AddSetting(_tsm.CreateSetting(@"memory-layout\max-stack-size", 0, @"Enables the check of the used stack at compile time. The 
maximum number of bytes available on the runtime system. In case of recursive function calls, the stack check will not be complete, but generate a warning for this situation."));
			AddSetting(_tsm.CreateSetting(@"memory-layout\max-stack-size-external-call", 0, @"Maximum number of bytes of stack required   by external function 
calls. This value is considered for calculating the used stack  for 
every IEC- POU that calls an external function. "));
			// The description is verbatim, so its \\ appears as two backslash characters in the
			// stored text.
			AddSetting(_tsm.CreateSetting(@"memory-layout\report-stack-check-recursion-warning-as-error", false, @"If the stack check is enabled (with the target setting memory-layout\\max-stack-size)
                the warning about a detected recursion is reported as an error message"));
			// The default is an empty string, not a GUID string.
			AddSetting(_tsm.CreateSetting(@"memory-layout\address-assignment-guid", "", @"Guid for setting a different address assignment strategy. 
A plugin must implement the interface IAddressAssignmentStrategy with a TypeGuid. This TypeGuid must be set here to switch to the customer
address assignment calculation"));
			// This is a regular string literal, so its \\ becomes one backslash and the key reads
			// memory-layout\late-relocation-for-fixed-areas.
			AddSetting(_tsm.CreateSetting("memory-layout\\late-relocation-for-fixed-areas", false, "If true, data accesses in code to areas with fixed start address are not relocated during compile. This setting can only be used with a customized Download Command that uses LanguageModelManager.GetRelocatedDownloadInfo"));
			// The call continues onto the next line and puts the Version in the second version
			// position after an empty component string and a null.
			AddSetting(_tsm.CreateSetting("memory-layout\\single-online-change-area", true, "The default is true. If true, a single area for online change will be created for code, data and constants. If false, areas for code, data and constants will be created according to the settings for the download.\r\nAllocating only one area makes more efficient use of the available memory. Only set this setting to false, if your runtime is not able to allocate code and data in the same memory.",
                "", null, new Version(3, 5, 19, 0)));
		}

		/// <summary>
		/// Registers codegenerator\ settings. Many paths come from CGConstants constants instead of
		/// literals, and those keys go through the same first-wins rule in AddSetting as literal
		/// paths.
		/// </summary>
		private void RegisterCodeGenSettings()
		{
			// The default is a braced GUID string. Guid.Empty.ToString(), used elsewhere in this
			// group, produces the unbraced format. Both are strings, so a textual comparison
			// treats the two formats as different even for the same GUID.
			AddSetting(_tsm.CreateSetting(@"codegenerator\backend-guid", @"{CC6D601F-AB32-4991-AC54-1EE1B3E1C871}", "Only for RISC targets: The type guid of the used back end class (codegenerator). Default: ARM"));
			// The path is taken from a CGConstants constant. If its text equaled a path already
			// registered, this object would be silently dropped.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_LOAD_STORE_REGISTER_EXCLUSIVE, false, @"Used for ARM and Thumb2(CortexM3). Should be true if the load/store register exclusive instructions are
                available. These instructions are used for atomic bit access, test_and_set, __xadd and __compare_and_exchange"));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_GENERATE_TRAP_FOR_DIV_BY_ZERO, true, @"Used for TriCore codegeneration. If true a division is checked for zero. If necessary a software trap is generated.
                Default is true."));
			// The Version fills the second version position after an empty component string and a
			// null.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_BREAKPOINT_MARK_AFTER_EXTERNAL_CALL, false, @"To support improved watchdog handling. A NOP is generated after each external function call
                to mark the breakpoint position used by the runtime system after a watchdog exception in the
                external call. This enables a controlled suspend of the task after a watchdog exception in an
                external function.", "", null, new Version(3, 5, 6, 0)));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_PRITATROBYTEORDER, false, @"If true the device uses the Pritatro byte order (Big Endian)."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\codegenerator-guid", @"{C746DD9C-011F-4ab9-A555-EB14C69F50CF}", "The type guid of the codegenerator class"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\compiler-defines", "", "A comma separated list of defines to use for compile."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\support-system-applications", false, "This setting is obsolete and will have no effect"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\new_vf_table", false, "Use a C++ like virtual function table. Do not use for standard elrevia runtimes."));
			// lint-data-types and lreal-data-type both default to true. The dependency the
			// descriptions state between them is not enforced here.
			AddSetting(_tsm.CreateSetting(@"codegenerator\lint-data-types", true, "Enables the usage of 64-Bit-Integer types. Should be enabled for all 32 and 64 Bit runtime systems. If LREAL is supported (by setting lreal-data-type), this setting is necessary."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\lreal-data-type", true, "Enables the usage of double precision float values (LREAL). If true, then the setting lint-data-types should also be enabled."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\no-precompile-messages", false, "This setting is obsolete and will have no effect"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\no-bytes-in-retain", false, "Special setting for special hardware: if bytes cannot be addressed in retain memory, then all 1 Byte size data types in Retain memory will allocate 2 Bytes."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\check_misaligned_address", false, "Variables allocated on direct addresses (%Q...) will be checked on alignment correctness. Should be enabled if a target produces misalignment exceptions."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\link-all-globalvariables", false, "All global variables will be linked and downloaded, even if not used."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\no_default_initialisation", false, "With this setting no code will be generated for the default initialisation."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\unsupported-operators", "", "A comma separated list of operators not supported by the device."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\supported-system-operators", "", "This setting is obsolete and will have no effect"));
			// The byte-support default is true, and the Version goes in the second version
			// position.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_BYTESUPPORT, true, @"Use this target setting if the memory on your device cannot be accessed byte wise, but only word-wise.
                All byte sized types will allocate two bytes. STRINGs will have double size.", "", null, new Version(3, 4, 0, 0)));
			// lreal-as-real and int64-as-int32 default to false. Their descriptions tie them to
			// other settings, but each is registered as an independent key.
			AddSetting(_tsm.CreateSetting(@"codegenerator\lreal-as-real", false, @"When enabled, the compiler treats all LREAL-Types in Code as REAL. Only to be used with lreal-data-type = false."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\int64-as-int32", false, @"When enabled, the compiler treats all 64 Bit Integer types as 32 Bit Integer types (e.g. LINT as DINT)"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\generate_direct_calls", false, @"Connected to the target setting -> minimal system. Calls will be generated without using a function pointer indirection.
                Not possible for targets with online change possibility.
                Compilerversion >= 3.5.1.0                               
                Implemented for C166, ARM, MIPS and CortexM3"));
			// This defaults to true while its description warns against targets with online
			// change. online_change_supported, registered earlier, also defaults to true, and this
			// class does not reconcile the two.
			AddSetting(_tsm.CreateSetting(@"codegenerator\gvl_init_functions", true, @"All code for initialisation of global variables will be generated in one function. Produces less code, should never be used on targets with online change possibility."));
			// retain-in-cycle and retain-cycle-task form a pair by description. The task name
			// defaults to an empty string, which per the text means the cycle task is not named.
			AddSetting(_tsm.CreateSetting(@"codegenerator\retain-in-cycle", false, @"If enabled, all retain variables will be allocated in normal memory, and copied at the end of each cycle to the retain memory.
                With this option, a single retain variable in a function block instance will not cause the whole function block instance
                being allocated to retain memory.
                If the value for this setting is 'true' then all retain parameters will be handled in the following way:
                - All retain variables (not only that for function blocks) are located in the standard data memory
                - Additional code is generated for all retain variable (especially for all
                  retains in FB-instances) to copy all retains at the end of a cycle to the retain area.
                - After booting with a project the retain variables are initialized with the data in retain memory.
                As a consequence, it is now also possible to declare variables on direct output addresses as RETAIN variables.
                Note: This behavior may have effects on code size and performance."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\retain-cycle-task", "", @"If not empty, this setting names the task to perform the cycle code for copying retain variables.
                Only to use in connection with the targetsetting 'retain-in-cycle'"));

			// This is a multi-line verbatim description indented with tabs. The tabs become part
			// of the stored text.
			AddSetting(_tsm.CreateSetting(@"codegenerator\report-retain-persistent-update-in-cycle", false, @"If the retain memory has constraints regarding its access, it is possible to encapsulate retain access through a runtime component.
				The memory configuration of the runtime should then use regular RAM for the retain area. 
				The compiler will generate code for every task accessing retains so that it reports the written retains to the runtime component.
				The component can then copy the updated values from IEC memory to the actual retain memory.
				Retain and also persistent variables are considered by this feature."));

			// The default is true. A device description would have to set it to false to get the
			// behaviour the text describes.
			AddSetting(_tsm.CreateSetting(@"codegenerator\do-persistent-code", true, @"In ELREVIA V3 persistent variables are handled differently to V2.3. If
				there are persistent variables defined in a function block, but their instance
				paths are not mapped in the list of persistent variables, then warning and
				error messages will be created. If do-persistent-code is set to 'false', then
				these messages will be suppressed. This enables customers to implement their own persistent handling.
				In this case no code at all will be generated for persistent variables. Only for adapted automation platform 
				systems with a different implementation of persistent variables."));

			// varconfig-generator-guid and memory-allocation-callback both default to the string
			// form of Guid.Empty.
			AddSetting(_tsm.CreateSetting(@"codegenerator\varconfig-generator-guid", Guid.Empty.ToString(), @"Only for Automation Platform. Changes the object producing code for VAR_CONFIG."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\memory-allocation-callback", Guid.Empty.ToString(), "Only for Automation Platform. Registers an object for each allocation of a variable or code in memory."));

			// Multithreaded compilation defaults to true.
			AddSetting(_tsm.CreateSetting(@"codegenerator\multithreading", true, @"The ELREVIA compiler uses multiple threads to increase the compile speed.
                Because of timing effects, the result of a multithreading build might be different across single compiles. 
                Typically the code is generated by as many concurring threads as there are cores.
                Switching off is necessary for safety SIL-2 runtimes."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\check-multiple-task-output-write", false, @"Enables a check whether multiple tasks write on the same output"));

			AddSetting(_tsm.CreateSetting(@"codegenerator\maximum_num_applications", int.MaxValue, @"Maximum number of applications, which can be used in the project without
                getting a warning at compile time.Also implicitly generated applications will
                be regarded, like e.g. symbol application. You might use this setting to
                control the number of applications for download to the target system. Note
                however that the applications for a certain target may be distributed over
                several projects, so that a download might fail even if there has been no
                warning at compilation of a particular project."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\unsupported-data-types", "", "A comma separated list of unsupported data types."));

			AddSetting(_tsm.CreateSetting(@"codegenerator\address-calculator-guid", Guid.Empty.ToString(), @"For Automation Platform: A guid of an object to create for calculating the real address of an IEC-address (%MW156)."));

			// The Version is in the second version position. The following System V setting's
			// description refers back to this operating-system value.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_OPERATING_SYSTEM, "", @"The operating system of the runtime system. The only supported value is 'Linux'.
                Necessary for x86-64 code generation for Linux runtime systems", "", null, new Version(3, 5, 0, 10)));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_SYSTEMV_CALLING_CONVENTION, false, @"For x86-64 code generation only: Use the System V calling conventions.
                Is automatically switched on for codegenerator\\operating-system='Linux'"));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_WINDOWS_STACK_ALLOCATION, false, @"Use the windows stack allocation mechanism required for windows runtime systems
                Necessary for x86 and x86-64 windows runtime systems"));
			// Both the SSE2 and AVX flags default to false here. The description mentions a
			// different default per architecture, which this registration does not vary.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_SSE2_UNIT, false, @"x86 and x86-64 code generation: The SSE2-Unit is used for REAL/LREAL operations. The FPU is not used.
                Default for x86 is 'false'. Default for x86-64 is 'true'.", "", null, new Version(3, 5, 2, 0)));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_AVX_UNIT, false, @"x86 and x86-64 code generation: The AVX-Unit is used for REAL/LREAL operations. The FPU is not used."));
			// The registered default is false. The per-generator defaults listed in the
			// description are not represented by separate registrations.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_FPU, false, @"Enable floating-point unit support. For all targets that have a floating-point unit the setting should be switched on.
                The default depends on the selected codegenerator:				
				x86: TRUE
				x64: Not used. FPU is always switched on if SSE2 (setting sse2-unit) is not used.
				ARM: FALSE
				ARM Thumb2 (Cortex): FALSE
				ARM64: Not used. FPU is always switched on.
				PPC: TRUE
				SH: TRUE
				MIPS: Not used. FPU is always switched off (a FPU is not supported).
				Blackfin: Not used. FPU is always switched off (a FPU is not supported).
				TriCore: Not used. FPU is always switched on.
				"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\dp-register-addressing", false, @"Only used for TIC28x code generation: User data-page pointer for global data access.
				The setting is not used for other targets."));
			// The CPU default is the string "SH-3", one of the five values the description lists.
			AddSetting(_tsm.CreateSetting(@"codegenerator\CPU", "SH-3", @"Only for Hitachi SuperH code generation: The exact SH CPU used for code generation. 
                Possible values are: SH-1, SH-2, SH-2A, SH-3, SH-4.
				The setting is not used for other targets."));
			// The default is 4. The description says x86 code generation needs 5, and this class
			// registers a single default for all generators.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_BREAKPOINT_SIZE, 4, @"Very special setting to define the lenght of a breakpoint instruction in bytes.
                The default depends on the selected codegenerator and normally the value should not be changed.
                For x86 code generation it must be 5."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\set-precision-mode", true, @"Only for Hitachi SuperH code generation: Switching precision mode for IEC code. 
                The precision mode bit in the Floating-Point Status/Control Register (FPSCR) is set appropriate before the FPU is used. 
                Only evaluated if the 'Floating Point Unit' setting is true"));
			// single-precision-mode and set-precision-mode both say they are only evaluated when
			// the FPU setting is true. The defaults here are false and true respectively.
			AddSetting(_tsm.CreateSetting(@"codegenerator\single-precision-mode", false, @"Only for Hitachi SuperH code generation: Use FPU only for single precision data.
                True: All REAL operations are done with native FPU instructions in single precision mode.
                      All LREAL operations are done via external function call.
                False: All FPU operations (REAL and LREAL) are done with native FPU instructions
                       in double precision mode. REAL values are implicit converted to double precision after
                       load and converted back to single precision before store.
                Only evaluated if the 'Floating Point Unit' setting is true"));
			// The default -1 is an int and marks no area number.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_RTS_GLOBALDATAPOINTER_AREA, -1, @"Only for Hitachi SuperH code generation: Register number of the global data pointer initialized by the runtime system
                Global data in the specified area is accessed via register 10 holding the base address initialized by the runtime system."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\gbr-always-zero", false, @"Only for Hitachi SuperH code generation: The GBR register contains always zero
                The GBR register is used for bit access and must not be set to zero before."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\restore-gbr", false, @"Only for Hitachi SuperH code generation: The GBR register must be preserved by the IEC code.
                Only evaluated if gbr-always-zero is set to false"));
			// The default is an empty string, which means no externally linked operators by
			// default.
			AddSetting(_tsm.CreateSetting(@"codegenerator\external-linkage", "", @"A comma separated list of externally linked functions for IEC operators
                NIOS code generation: Possible for MUL and DIV
                PowerPC code generation: Possible for DIV and FDIV
                ARM64 code generation: Possible for DIV and FDIV"));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_RESERVED_REGISTERS, "", @"A comma separated list of general purpose registers which won't be used by the ELREVIA codegenerator.
                Possible for ARM, CortexM3 and PowerPC code generation."));
			// Misaligned access defaults to true, unlike most code-generation flags here.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_MISALIGNED_ACCESS, true, @"PowerPC code generation: Misaligned memory access possible.
                Memcopy is performed 4 byte-wise. On some platform this misalignment may lead to alignment exceptions"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\generate-real-to-integer-native", false, @"Only for PowerPC code generation:
                If true inline code is generated for conversions from LREAL/REAL to integer. 
                Else an external function is called. Attention: Inline code uses the rounding mode of
                the processor (The rounding mode set in the RN filed of the FPSCR register)
                The external function always rounds to nearest integer according to IEC61131-3.
                "));
			AddSetting(_tsm.CreateSetting(@"codegenerator\double-precision-floating-point-apu", false, @"PowerPC code generation: Enable the double precision floating point APU"));
			// The three PowerPC APU settings form an order of precedence by description: double
			// precision first, then single precision, then the vector APU (TRG_VECTORUNIT). All
			// three default to false.
			AddSetting(_tsm.CreateSetting(@"codegenerator\single-precision-floating-point-apu", false, @"PowerPC code generation: Enable the single precision floating point APU.
                Only evaluated if double-precision-floating-point-apu is false"));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_VECTORUNIT, false, @"PowerPC code generation: Enable the vector floating point APU.
                Only evaluated if double-precision-floating-point-apu and single-precision-floating-point-apu are false"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\embedded-floating-point-unit", false, @"PowerPC code generation: Enable the single floating point unit.
                Only evaluated if 'Floating Point Unit' is false"));
			// The Version fills the second version position.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_RTS_OPERATING_SYSTEM, "", @"MIPS code generation: The operating system of the runtime. Should be used for Linux runtime systems.
                The only supported value is 'LINUX'", "", null, new Version(3, 5, 0, 10)));
			// The Version sits in the second version position, and the string default is empty,
			// not 'single'.
			AddSetting(_tsm.CreateSetting(@"codegenerator\floating-point-precision", "", @"CortexM3 (ARM Thumb2) code generation: Type of the floating point unit.
                The only supported value is 'single' to use the FPU only for REAL.
                Only evaluated if 'Floating Point Unit' is 'false'", "", null, new Version(3, 5, 4, 0)));
			// The calling convention defaults to the empty string. The Version fills the second
			// version position.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_C_CALLING_CONVENTION, "", @"x86 and ARM code generation: The used calling convention of the c-compiler. The only supported value is 'CDECL'
                Only used with the attribute 'c-calling-convention' for external functions to call with the CDECL calling convention", "", null, new Version(3, 5, 1, 0)));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_CESTACKFRAME, false, @"ARM code generation: Use the stack layout of WindowsCE"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\24 bit mode", false, "This setting is obsolete and will have no effect"));
			// The C167 DPP defaults are -1, 2 and -1, all ints. The compiler choice is the string
			// "Keil".
			AddSetting(_tsm.CreateSetting(@"codegenerator\dpp-instance", -1, @"C167 code generation: DPP register number used for instance data access."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\dpp-stackpointer", 2, @"C167 code generation: DPP register number used for the stack access"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\dppN", -1, @"C167 code generation: Page offset loaded to dppN. Used for global data access."));
			AddSetting(_tsm.CreateSetting(@"codegenerator\compiler", "Keil", @"C167 code generation: Used C-Compiler. Possible values are: 'Keil', 'Tasking VX', 'BSO', 'GNU'"));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_ATOMIC_READ_WRITE_64BIT, false, @"ARM, CortexM3 (ARM Thumb2) and x86 code generation: If true special instructions are used for atomic access to 64-bit integers"));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_HEXFILE, false, @"Activates the command for the generation of a hex file for the active application"));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_LTICK, false, @"x86 and x86-64 code generation: If false, LTIME() is called for the __GETLTICK operator.
                Else code is generated to access the tick count register. This may be faster.
                Depends also from the compile attribute 'LTICK'", "", null, new Version(3, 5, 6, 20)));
			AddSetting(_tsm.CreateSetting(@"codegenerator\external-real-string-conversions", false, @"Compilerversion >= 3.5.7.0
                If 'true' conversions between string and REAL/LREAL types are handled by external function calls
                The appropriate functions must be available in the runtime system."));
			// SDIV/UDIV generation defaults to false, with the Version in the second position.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_GENERATE_DIV, false, @"CortexM3 (ARM Thumb2) code generation: The codegenerator generates SDIV/UDIV instruction for the DIV operator.
                Otherwise an external function call is generated", "", null, new Version(3, 5, 7, 0)));
			// Only a boolean default of false is registered. The long runtime-adaptation notes are
			// description text.
			AddSetting(_tsm.CreateSetting(@"codegenerator\EABIStackFrame", false, @"PowerPC code generation:
                Attention:
                The stack frame of the ELREVIA PowerPC and PowerPC VLE codegenerator changed in a way that it is now according to Embedded
                Application Binary Interface (EABI) and thus the same in ELREVIA application context and in C context. This requires an
                adaptation of the runtime system layer, which implicitly relies on the stack frame of the ELREVIA application.

                Following functions of SysCpuHandlingOS.c must be adapted:

                -SysCpuGetInstancePointer()
                This function is used to get the instance pointer, which is placed on the stack by the ELREVIA application relatively to the base pointer.The relative offset of the instance pointer to the base pointer changed from 16 byte to 8 byte.

                - SysCpuGetCallstackEntry2():
                To roll back the call stack in case of an exception or a breakpoint in the ELREVIA IDE, this function gets the necessary information like the return address and the previous base pointer, by using the current base pointer.
                As the stack frame of ELREVIA application context and the C context is usually different, there is an differentiation between those contexts. This is not necessary anymore and the implementation may be the same for both contexts now, which is usually implemented in the function SysCpuGetCallstackEntry().

                - SysCpuSearchOnStack_():
                In case of an exception in an external C function and the case that SysCpuGetCallstackEntry2() was not able to roll back  the call stack, it is tried to find a pattern, placed by the ELREVIA application on the stack.This allows to roll back the call stack of the ELREVIA application independent of the number of nested function call in the external C implementation.As the stack frame is the same for both contexts now, this function is not needed and should return ERR_NOTIMPLEMENTED.

                Please refer to the interface documentation of the SysCpuHandling interface in Components/SysCpuHandlingItf.h of your runtime toolkit for more detailed information and to the example implementation of the described functions in SysTemplates/Sys/SysCpuHandlingOS.c of your runtime toolkit.
                "));
			AddSetting(_tsm.CreateSetting(@"codegenerator\memcopy-bytewise", false, @"x86 code generation only: Code is generated that copies memory byte by byte and not wordwise.
                Only necessary if memory can't be accessed wordwise", "", null, new Version(3, 5, 9, 60)));
			// Both data-breakpoint limits default to 0 as ints.
			AddSetting(_tsm.CreateSetting(@"codegenerator\max_data_breakpoint_size", 0, @"The maximum size in bytes a data breakpoint can be set.
                Until now data breakpoints are possible only for x86 and x86-64 with windows runtime systems and the ELREVIA realtime runtime"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\max_data_breakpoint_number", 0, @"The maximum number of available data breakpoints.
                 Until now data breakpoints are possible only for x86 and x86-64 with windows runtime systems and the ELREVIA realtime runtime"));
			AddSetting(_tsm.CreateSetting(@"codegenerator\use-breakpoint-register", true, @"PowerPC code generation: Initialise and use the count register as breakpoint register.
                Default value (=true) is strongly recommended!"));
			// The memory-barrier flag defaults to false.
			AddSetting(_tsm.CreateSetting(@"codegenerator\memory-barrier", false, @"Code is generated for operator __MemoryBarrier. Implemented for x86, x86-64, ARM, ARM-Thumb2. For PowerPC
                with compilerversion >= 3.5.16.0.
                For all other codegenerators the operator is replaced by an empty instruction without a breakpoint position.
                For x86 a 'mfence' instruction is generated. For ARM a DMB (data memory barrier) instruction. 
                The target setting is necessary because not all versions of the cpu supports these instructions.                
                In general a memory barrier may be necessary in parallel processing because of out-of-order execution of instructions."));
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_UNALIGNED_MEMORY_ACCESS, false, @"Unaligned memory accesses for integer data types can be performed by the hardware.
                So far only used for the Thumb2 codegeneration."));
			// The LOCK prefix flag defaults to true.
			AddSetting(_tsm.CreateSetting(CGConstants.TRG_LOCK_BIT_WRITE_ACCESS, true, @"For x86 and x64 only: The LOCK prefix is generated before the BTS and BTR instruction.
				This ensures atomic access. Especially in a multicore environment. The default is TRUE!"));
		}

		/// <summary>
		/// Registers visualization\ settings, including dynamic sections for element properties,
		/// fonts and keys. The method also registers textlist\supportedbydevice, which lies outside
		/// the visualization\ path family.
		/// </summary>
		private void RegisterVisuSettings()
		{
			// The default is null. GetSetting(path, null) returns the stored object, because
			// object.Equals(null, null) is true. Any non-null override yields a copy.
			AddSetting(_tsm.CreateSetting(@"visualization\defaultstyle", null, @"Using this optional setting the default style can be set. This style will be used initially when a visualization manager is
inserted to applications below an according device. The value can either be 'none' to start without using a style, a full
name of a visualization style like 'styletitle, 1.2.3.4 (authoringcompany)' or a reference without an explicit version 
'styletitle,authoringcompany' to use the recent installed version of this style.
If this setting is not used, the style last chosen by the developer will be used in such a situation."));

			// The component argument is one string holding three comma-separated names, passed
			// without any version.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\visualizationinplc", true, @"Whether the runtime supports the calculations of visualizations. The default value is true for historical reasons so there should be an
according value of false when the feature is not supported by a plc.", "CmpVisuHandler,CmpDynamicText,CmpBitmapPool"));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_antialiasing", false, @"Whether the implementation of the targetvisualization supports the Anti-aliasing feature"));
			// The same Version object value appears in both version positions.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_antialiasing_per_single_element", false, @"Whether the Anti-aliasing feature can be selected/deselected for each visual element", "", new Version(3, 5, 12, 0), new Version(3, 5, 12, 0)));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\supportslocalvisualizationfiles", false, @"Whether access to absolutely referenced local visualization files is possible (typically only on runtimes systems running on the
same PC than the development environment. 				
1=File Transfer settings can be made in the Visualization Manager dialog in the programming system
0=No File Transfer, settings available; default"));
			// The default is true.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\transferfilestoplc", true, @"No longer evaluated!"));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization", true, @"Whether the targetvisualization is supported. This setting has the value true for historic reason so it must be 
disabled explicitly with a value false if this feature is not supported by a device"));
			// The description refers to 'visualization\\targetsupport\\targetvisualization'.
			// Inside a verbatim string those are doubled backslashes in the stored text, unlike
			// the actual key registered two lines above.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_optional", false, @"Whether the targetvisualization can be supported optionally by the device. This optional support is typically given when the targetvisualization 
can be installed as an addon to the runtime system. If this setting is active then users can insert the targetvisualization into projects but will
get errors during downloads if the feature should not be available in the runtime system. Due to the legacy default value of 1 of 
'visualization\\targetsupport\\targetvisualization' it is recommended to explicitly set that targetsetting to 0 if this setting is used."));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\integratedwebserver", false, @"Whether the plc has an integrated webserver"));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\supportshmiclient", false, @"Whether the plc supports the remote targetvisualization. In fact the only requirement on a plc for this feature is that it can licensed on the plc.
The required functionality itself is available when the target setting 'visualization\targetsupport\visualizationinplc' yields true."));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\webvisualization", false, @"Whether the webvisualization is supported"));
			// This call passes two bools, false and false, before the description. Their roles are
			// set by the CreateSetting overload.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\webvisualization_client", false, false, @"This setting is no longer supported. For that reason a value of true will not work with visualization profiles >= 3.5.2"));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_insertbydefault", true, @"Whether a targetvisualization object should be inserted by default when a visualization is inserted the first time to an application below this device"));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\webvisualization_insertbydefault", false, @"Whether a webvisualization object should be inserted by default when a visualization is inserted the first time to an application below this device"));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_antialiasing_default", false, @"Whether antialiasing for the targetvisualization should be active when a visualization is inserted the first time to an application below this device"));
			// The update rate defaults to 200, an int in milliseconds per the text. The
			// webvisualization rate below uses the same value.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_defaultupdaterate", 200, @"Update-rate for newly inserted targetvisualization objects in milliseconds."));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_supportskeyboard", false, @"Whether the targetvisualization device has a connected keyboard or is touch only. Information will be used for the decision about using on-screen dialogs or 
text fields for input of values."));
			// The same Version value fills both version positions.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_supportsoverlay", false, @"Whether the target visualization device supports overlay mode. This setting can be activated if the overlay feature for the targetvisualization is supported by the device and compiled into the runtime system", "", new Version(3, 5, 17, 0), new Version(3, 5, 17, 0)));
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\webvisualization_defaultupdaterate", 200, @"Update-rate for newly inserted webvisualization objects in milliseconds."));
			// The list is pipe-separated, with an empty default.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\ActivatedVisualizationExtensions", "", @"Using this target setting, a visualization extension can be activated by default. This list can contain a 
list of full names of extensions separated by the '|' character. If the version of an extension is defined with '*',
the newest version of this extension is used (e.g. Demo-Elemente, * (Company)).
Example: Demo-Elemente, 1.0.0.0 (Company)|Demo-Elemente2, 1.0.0.0 (Company2)"));

			// The font download usage defaults to 0, and both version positions carry the same
			// Version.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_fontdownloadusage", 0, @"For some types of visualizations, a download of fonts is necessary. With this setting,
the type of visualization can be set, as each type do need a different handling of the download. At moment
the following settings are supported: 
0: no font download needed. In this case the user control for further settings is not visible
1: BitmapFontDownload: download via binary data", "", new Version(3, 5, 7, 0), new Version(3, 5, 7, 0)));
			// This call passes two numeric values, 3 and 3, before the description, and the same
			// Version in both positions.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_fontdownloaddefaulttype", 3, 3, @"Optional default setting for the type of download. Can be changed in the visumanager. 
0: no font download
1: minimal selection (only usable for targetvisulight)
2: download of range, range has to be selected in the visumanager
3: full download of used fonts", "", new Version(3, 5, 7, 0), new Version(3, 5, 7, 0)));
			// The argument list continues onto the next line. The pipe-separated font list is
			// empty by default.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_fontdownloadTargetFonts", "", 
				@"Optional list of fonts, that are available on the device and don't need to be considered
for the font download. Will also not be shown in the download dialog. Entry list example: Arial|Tahoma", "", new Version(3, 5, 7, 0), new Version(3, 5, 7, 0)));
			// The default is a braced GUID string, kept as a string.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\targetvisualization_fontdownloadFontFileCreatorGuid", @"{4ED9F310-1B27-4CD0-B043-8F7A66C3C8AB}", 
				@"Optional guid of own implementation to fill the font-datafile. Class has to 
implement interface IFontDownloadDataCreator of plugin +VisualObject", "", new Version(3, 5, 7, 0), new Version(3, 5, 7, 0)));
			
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\remotetargetvisualization", true, @"Whether the remote target visualization is supported"));
			// The default of 100 clients is an int, and a single Version follows the empty
			// component string.
			AddSetting(_tsm.CreateSetting(@"visualization\targetsupport\maximum_number_of_visualization_clients", 100, @"Sets the default value for the maximum number of visualization clients in the visualization manager", "", new Version(3, 5, 18, 0)));
			
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\UseUnicodeStrings", false, @"Whether unicode strings should be used for that device. If this target setting exists the 
option use unicode settings in the visualization manager is initialized with this value."));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\TargetVisuLight", false, @"Whether the target visu light is used for that device. The target visu light has not the full feature set 
of the targetvisualization but generates less code and less data for small visualizations."));
			// The polygon and polyline point limits default to -1, which the descriptions define
			// as no limit.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\MaxNumOfPolygonPoints", -1, @"Only if 'visualization\TargetConstraints\TargetVisuLight' is active! Allows limiting the maximal number of points a polygon can have.
A value of -1 will mean no limitation at all."));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\MaxNumOfPolylinePoints", -1, @"Only if 'visualization\TargetConstraints\TargetVisuLight' is active! Allows limiting the maximal number of points a polyline can have.
A value of -1 will mean no limitation at all."));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\InteriorRotationElements", "", @"This setting allows specifying for which elements the interior rotation of visualization elements is supported. 
The value is a a string containing the canonical names of visualization elements separated by the pipe character '|'.
The default for this setting is an empty string meaning no element supports this feature.
Since runtime version 3.5.4, the interior rotation is supported for the following elements 
(already in the appropriate syntax) when the targetvisualization is based on GDIPlus (Windows, not CE) or Qt:
Rectangle|Rounded Rectangle|Ellipse|Image"));
			// The two color lists use RGB and BGR order respectively. Both default to empty
			// strings and are separate keys.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\TargetColorValues", "", @"This setting allows the restriction of colors that are available for the visualization. The value is a string 
consisting of a list of color values (decimal or hexadecimal) in RGB-order specifying an available color each.
The values in this list are separated by the pipe character '|'"));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\TargetColorValuesBGR", "", @"This setting allows the restriction of colors that are available for the visualization. The value is a string 
consisting of a list of color values (decimal or hexadecimal) in BGR-order specifying an available color each.
The values in this list are separated by the pipe character '|'"));

			// AvailableElements, AdditionalAvailableElements and NotAvailableElements are three
			// independent string keys, each empty by default.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\TargetVisualElements\AvailableElements", "", @"A list of visual elements which are supported by the device. If this list is empty all elements of the active visualization profile
are available. Only one of the both targetsettings 'AvailableElements' and 'NotAvailableElements' should be used to restrict the number of available elements. 
The control NativeControl has had another behaviour until V3.5.6. If only these special control is in the list also all other controls of the active visualization 
profile are available. For additional controls which must be activated by the target use the target setting AdditionalAvailableElements. The content of this
value is a string containing a list of additional controls separated by the pipe character '|' like NativeControl|BrowserControl."));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\TargetVisualElements\AdditionalAvailableElements", "", @"A list of additional visual elements which must be activated and which are supported by the device."));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\TargetVisualElements\NotAvailableElements", "", @"A list of visual elements which are not supported by the device. If this list is empty all elements of the active profile
are available.  Only one of the both targetsettings 'AvailableElements' and 'NotAvailableElements' should be used to restrict the number of available elements."));
			// The image format list is pipe-separated, and the description gives
			// '*.bmp|*.jpg|*.png|*.svg' as a typical value.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\TargetImageFormats", "", @"A list of supported image formats that can be used for images in visualizations on this device, and in fact are supported by the device. 
The value is a string containing a list of image formats separated by the pipe character '|'. A typical value could be '*.bmp|*.jpg|*.png|*.svg'.
The meaning of '*.svg' is a little bit different than the other values. The difference is that the svg format will be allowed
by the programming system in any case. Depending on whether this format is supported by the plc, it will downloaded directly or 
it will be converted to a supported image format (typically png) during download."));

			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\ImageFormatsToConvert", "", @"All image formats in this value are converted to the bmp format 24 bit before they are downloaded to the device. The content of this
value is a string containing a list of image formats separated by the pipe character '|' like '*.jpg|*.png'."));
			// The visualization and per-visualization element limits default to 0, which the
			// descriptions define as no restriction.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\MaxNumOfVisualizations", 0, @"Optional setting to restrict the maximal number of visualizations that may be downloaded to the plc. A value of 0 means no restriction at all."));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\MaxNumOfElementsPerVisualization", 0, @"Optional setting to restrict the maximal number of elements within a single visualization that may be 
downloaded to the plc. A value of 0 means no restriction at all."));
			// The color depth defaults to 0. The component argument is one name, and the Version
			// fills the first version position.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\ColorDepth", 0, @"Optional setting that specifies the color depth of an image per pixel in case of direct colors. The setting cannot be used in case indexed colors are used.
Valid values are: 24, 16, 15, 8. 
If one of the valid values is configured then images are downloaded in an accordingly optimized format. 
Default value is 0 which means that images are going to be downloaded in the non optimized generic BMP format.", "SysGraphicLightFramebuffer", new Version(3, 5, 17, 0)));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\SupportedBMPBitCounts", "", @"Optional setting that allows to specify the color depths of images of the format '*.bmp'. If the format of an image is not 
contained with the given list, it will be converted to a 24-Bit BMP during download. The value is a string containing
of color depths separated by the pipe character '|' like '8|16"));
			// The SVG profile defaults to the string "Full", one of the two values the text
			// allows.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\SupportedSVGProfile", "Full", @"This setting allows to specify whether the device supports only the limited SVG-Profile 'SVG-Tiny'. 
In this situation ELREVIA will evaluate SVG images and convert them during download if necessary.
At the moment only the values 'Tiny' or 'Full' are supported. Default value is 'Full'.
Typically Qt based targetvisualizations only support the tiny profile."));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\SupportGradientFill", false, @"Setting to control whether the 'gradient-fill' feature for colors will be supported by the device.
(Note: currently available for Windows, Linux, however not WinCE). 
If the setting is missing, compile messages will appear with visualization projects containing gradient fill definitions."));
			// This call passes two bools, false and true, before the description, and a single
			// Version after an empty component string.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\SupportButtonImagePosition", false, true, @"This setting allows to configure where images are located on buttons. For accordingly recent runtimes, this setting should be true", "", new Version(3, 5, 1, 0)));
			// SupportSemiTransparentDrawing and TransferSvgAndConvertedImagesDefaultValue both
			// place their Version in the second version position.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\SupportSemiTransparentDrawing", false, @"When this setting is true, the device is able to draw semitransparent. In the visualization-editor, it is possible to set an transparency value with the color", "", null, new Version(3, 5, 6, 0)));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\TransferSvgAndConvertedImagesDefaultValue", false, @"This setting contains the default value for the flag, whether both svg images and converted images have to downloaded to the plc", "", null, new Version(3, 5, 6, 0)));

			// Display width and height default to 0 and are registered as two sibling keys.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\TargetDisplaySize\width", 0, @"The display width of the targetvisualization. This can be specified to see an according hint in the offline visualization editor"));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\TargetDisplaySize\height", 0, @"The display height of the targetvisualization. This can be specified to see an according hint in the offline visualization editor"));
			// The component argument is one name, and the same Version fills both positions.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\SupportRealPaintCommands", false, @"Setting to control whether the paint commands based on floating point coordinates, used for absolute movement, will be supported by the device.
(Note: currently available like this:
Windows: always supported, 
Linux / QT based visuclient: always supported,
WinCE: never supported). 
If the setting is missing or has the value false, compile warnings will appear with visualization projects 
with active option for paint commands based on floating point coordinates. The painting of absolute movement will be done with the already existing paint
commands, based on integer point coordinates", "CmpTargetVisu", new Version(3, 5, 9, 0), new Version(3, 5, 9, 0)));

			// This is a dynamic section. Only
			// visualization\TargetConstraints\TargetVisualElementProperties is registered, not the
			// property names listed in its text.
			AddSetting(_tsm.CreateDynamicSection(@"visualization\TargetConstraints\TargetVisualElementProperties", @"If the target setting 'visualization\TargetConstraints\TargetVisuLight' is active, the properties for the TargetVisuLight elements can be restricted.
Possible properties which can be restricted:
	'center-x'
	'center-y'
	'colors_normal_state_fill_color'
	'colors_normal_state_frame_color'
	'colors_alarm_state_fill_color'
	'colors_alarm_state_frame_color'
	'colors_color'
	'colors_alarm_color'
	'element-look-line-width'
	'element-look-fill-attributes'
	'element-look-line-style'
	'text-properties-horizontal-alignment'
	'text-properties-vertical-alignment'
	'text-properties-font'
	'texts-text'
	'absolute-movement-x'
	'absolute-movement-y'
	'absolute-movement-rotation'
	'absolute-movement-scaling'
	'relative-movement-top-left-x'
	'relative-movement-top-left-y'
	'relative-movement-bottom-right-x'
	'relative-movement-bottom-right-y'
	'text-variables-text-variable'
	'font_variables_flags'
	'font_variables_color'
	'color_variables_toggle_color'
	'color_variables_normal_state_frame_color'
	'color_variables_normal_state_fill_color'
	'color_variables_alarm_state_frame_color'
	'color_variables_alarm_state_fill_color'
	'state_variables_invisible'
	'absolute-movement-interior-rotation'
	'dynamic-points-array-of-points'
	'dynamic-points-number-of-points'
	'show-frame'
	'static-id'
	'bitmap-id-variable'
	'switch-frame-variable'
Example:
<ts:section name='TargetVisualElementProperties'>	
				<ts:section name='NotSupportedElementProperties'>
		<ts:setting name='font_variables_flags' type='string' access='visible'>
					<ts:value>null</ts:value>
				</ts:setting>
		<ts:setting name='font_variables_color' type='string' access='visible'>
					<ts:value>null</ts:value>
				</ts:setting>
			</ts:section>
</ts:section>
"));
			// This is another dynamic section. Font sub-sections such as the example's 'Arial CE'
			// are not registered as individual keys.
			AddSetting(_tsm.CreateDynamicSection(@"visualization\TargetConstraints\TargetFonts", @"These settings allow to restrict the fonts that are available for the visualization. 
If this section is not available, the default font selection will be available, otherwise only those fonts described here will
be selectable. If the fonts defined here do not specify explicit font styles, the style options in the font dialog will be disabled.
See the following example for the concrete configuration of this section:
	<ts:section name=""TargetFonts"">
		<ts:section name=""Arial CE"">
		<ts:setting name=""WindowsMatchingFont"" type=""string"" access=""visible"">
			<ts:value>Arial</ts:value>
		</ts:setting>
        <ts:setting name=""WindowsMatchingFontLight"" type=""string"" access=""visible"">
			<ts:value>Arial Narrow</ts:value>
		</ts:setting>
        <ts:setting name=""WindowsMatchingFontMedium"" type=""string"" access=""visible"">
			<ts:value>Arial Narrow|bold</ts:value>
		</ts:setting>
        <ts:setting name=""WindowsMatchingFontBlack"" type=""string"" access=""visible"">
			<ts:value>Arial Black</ts:value>
		</ts:setting>
		<ts:setting name=""Sizes"" type=""string"" access=""visible"">
			<ts:value>9,10,12,14</ts:value>
		</ts:setting>
		<ts:setting name=""Styles"" type=""string"" access=""visible"">
			<ts:value>light|light_italic|regular|italic|medium|medium_italic|bold|bold_italic|black|black_italic</ts:value>
		</ts:setting>
		</ts:section>
	</ts:section>
"));
			// The three device-image settings default to an empty name and offsets of 0 and 0.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\VisualizationEditorDeviceImageSettings\ImageName", "", @"Necessary for the feature FENVAVEL-46160. The name of the additional file in the device info. The device image for the visualization editor must be added in the additional files"));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\VisualizationEditorDeviceImageSettings\OffsetX", 0, @"Necessary for the feature FENVAVEL-46160. The offset X in pixels where the display starts in the device image"));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\VisualizationEditorDeviceImageSettings\OffsetY", 0, @"Necessary for the feature FENVAVEL-46160. The offset Y in pixels where the display starts in the device image"));
			// The memory preset defaults to 400000, and the paint-buffer preset below defaults to
			// 50000, both ints.
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\SizeOfMemoryForVisu", 400000, @"Optional setting to preset the value for memory setting 'Size of Memory for Visu' in the advanced settings of the visualization manager. 
The value can be changed by using the according configuration control at any time."));
			AddSetting(_tsm.CreateSetting(@"visualization\TargetConstraints\SizeOfPaintbuffer", 50000, @"Optional setting to preset the value for memory setting 'Size of Paintbuffer' in the advanced settings of the visualization manager. 
The value can be changed by using the according configuration control at any time."));

			// The default is the string "default", the key-set name the text describes. The key
			// table in the description is text only.
			AddSetting(_tsm.CreateSetting(@"visualization\keyboardusage\basekeys", "default", @"Allows the usage of a predefined set of keys. If no basekeys setting is given, all available keys must be 
defined in the section 'additionalkeys'. 
Possible values: 'default': the following keys are available (given the key, keycode and a description)
'A' to Z'		0x41-0x5A			letter keys
0 to 9			0x30-0x39			number keys
NUM0 to NUM9	0x60-0x69			number keys in number pad
F1 to F12		0x70-0x7B			function keys
BACKSPACE		0x08	
TAB				0x09	
RETURN			0x0D	
PAUSE			0x13	
SPACE			0x20	
END				0x23	
HOME			0x24	
LEFT			0x25	
UP				0x26	
RIGHT			0x27	
DOWN			0x28	
PRINT			0x2A	
INSERT			0x2D	
DELETE			0x2E	
MULTIPLY		0x6A				*
ADDITION		0x6B				+
SUBTRACT		0x6D				-
COMMA			0x6E				,
DIVIDE			0x6F				/
"));
			// The modifiers list is comma-separated, unlike the pipe-separated lists elsewhere in
			// this group.
			AddSetting(_tsm.CreateSetting(@"visualization\keyboardusage\availablemodifiers", "", @"Defines exactly those key modifiers that are available on the device. The 
value must be a comma separated list of the generally available modifiers.
Possible values: 'SHIFT', 'CTRL' and 'ALT'. 
If this restricting setting is not available, all modifiers will be treated as if they were available."));
			// Standard keyboard handling defaults to false.
			AddSetting(_tsm.CreateSetting(@"visualization\keyboardusage\standardkeyboardhandlingactivebydefault", false, @"Allows to activate or deactivate standard keyboard handling by default. This setting can later be changed in the Visualization Manager for each project.
It is deactivated by default since today the majority of devices use touch screens."));
			// This is a dynamic section for extra keys. The example key names and values are
			// description text and are not registered.
			AddSetting(_tsm.CreateDynamicSection(@"visualization\keyboardusage\additionalkeys", @"This section allows the definition of additional keys that should be available in the visualization.
Please see the following example for an explanation of the definition additional keys (two keys EMERGENCY_STOP, MACHINE_SHUTDOWN):
	<ts:section name=""additionalkeys"">
		<ts:setting name=""EMERGENCY_STOP"" type=""integer"" access=""visible"">
		<ts:value>300</ts:value>
		</ts:setting>
		<ts:setting name=""MACHINE_SHUTDOWN"" type=""integer"" access=""visible"">
		<ts:value>301</ts:value>
		</ts:setting>
	</ts:section>
The names of these keys shown to the user can be localized using the according mechanisms of device descriptions. 
Please see the following example:
	<Strings namespace=""keyboardusage"">
		<Language lang=""de"">""
		<String identifier=""EMERGENCY_STOP"">
			NOT AUS
		</String>
		<String identifier=""MACHINE_SHUTDOWN"">
			Maschine ausschalten
		</String>
		</Language>
		<Language lang=“fr“>“
		<String identifier=""EMERGENCY_STOP"">
			Arrêt d’urgence
		</String>
		<String identifier=""MACHINE_SHUTDOWN"">
			Eteindre la machine
		</String>
		</Language>
		<Language lang=""en"">""
		<String identifier=""EMERGENCY_STOP"">
			Emergency Stop)
		</String>
		<String identifier=""MACHINE_SHUTDOWN"">
			Shut down machine
		</String>
		</Language>
	</Strings>
"));
			// This is a dynamic section for removed keys. According to the text, the values inside
			// it are ignored.
			AddSetting(_tsm.CreateDynamicSection(@"visualization\keyboardusage\notavailablekeys", @"This section allows to remove some of the keys that are previously defined (probably using the ""basekeys"") 
because they are not available on the current platform. Please see the following example (value is ignored):
	<ts:section name=""notavailablekeys"">
		<ts:setting name=""BACKSPACE"" type=""string"" access=""visible"">
		<ts:value/>
		</ts:setting>
	</ts:section>
"));

			// The list is comma-separated object paths, with an empty default.
			AddSetting(_tsm.CreateSetting(@"visualization\webvisualization\includedextensions", "", @"An optional setting that can be used to force the inclusion of webvisualization extension scripts during the 
download of the webvisualization. Such scripts can be used to extend the functionality of the webvisualization
by elements that are not supported by default (might be PDF, Media-player,...).
The format of this setting is a comma separated list of object paths referencing external file objects that
are located in libraries typically. Such an object path is then typically of the form <namespace>.<objectname>."));
			// Although this sits in the visualization method, the path is
			// textlist\supportedbydevice, with default true.
			AddSetting(_tsm.CreateSetting(@"textlist\supportedbydevice", true, "This setting can be set on the plc whether text lists can be inserted"));
		}


		/// <summary>
		/// Registers three trace\ settings. Two of them carry a component name and a Version in the
		/// first version position.
		/// </summary>
		private void RegisterTraceSettings()
		{
			AddSetting(_tsm.CreateSetting(@"trace\tracemanager", false, @"Whether to use the runtime system component CmpTraceMgr or the old, application based trace", "CmpTraceMgr", new Version(3, 4, 2, 0)));
			// The default -1 is an int, and the text ties this setting to tracemanager being
			// false.
			AddSetting(_tsm.CreateSetting(@"trace\max-area-size", -1, @"The maximum area size for the trace application. Only used if target setting tracemanager is false."));
			AddSetting(_tsm.CreateSetting(@"trace\systemtasks", "", @"List of system tasks in the runtime system that are supported by CmpTraceMgr", "CmpTraceMgr", new Version(3, 4, 2, 0)));
		}

		/// <summary>
		/// Registers alarmmanager\ settings. Several calls pass two values before the description,
		/// and their roles are set by the CreateSetting overload.
		/// </summary>
		private void RegisterAlarmSettings()
		{
			// Alarm management defaults to false, although the descriptions present the values as
			// 0 and 1.
			AddSetting(_tsm.CreateSetting(@"alarmmanager\alarms", false, @"Boolean:
0: Alarm management is disabled [Default].
1: Alarm management is enabled in the runtime, i.e. the programming system allows to insert an alarm configuration"));
			AddSetting(_tsm.CreateSetting(@"alarmmanager\storage", false, @"Boolean:
			0: Persistent storage of alarms is disabled [Default].
			1: Persistent storage of alarms is enabled in the runtime, i.e. the programming system allows to insert an alarm storage object", "CAAStorage"));
			// The same Version value fills both version positions. The page size default is 4096.
			AddSetting(_tsm.CreateSetting(@"alarmmanager\pagesize", 4096, @"The page size in bytes of the sqlite alarm storage database", "CmpCAAStorage", new Version(3, 5, 11, 10), new Version(3, 5, 11, 10)));
			// This call passes two bools, false and false, before the description.
			AddSetting(_tsm.CreateSetting(@"alarmmanager\storage\HideNoLimit", false, false, @"Boolean:
0: Radio button 'No limit' in the limit selection is visible. [Default].
1: Radio button 'No limit' in the limit selection is hidden. "));
			// This call passes two ints, 0 and 2. The description marks 0 as the default and 2 as
			// recommended.
			AddSetting(_tsm.CreateSetting(@"alarmmanager\storage\limit", 0, 2, @"Defines the default storage limit type to use:
0: No limit [Default].
1: Maximum number of records.
2: Maximum storage size [Recommended]"));
			// Both values are 16777216, which is 16 × 1024 × 1024 bytes, the 16 MB that the
			// description mentions.
			AddSetting(_tsm.CreateSetting(@"alarmmanager\storage\limitvalue", 16777216, 16777216, @"Default value for the limit, to use according to the currently selected limit type:
0: (Value not used).
1: Number of records.
2: Storage size in bytes (Default value matches 16 MB)"));
			AddSetting(_tsm.CreateSetting(@"alarmmanager\storage\Subdirectory", "", @"Default value for the subdirectory, the alarms will be stored."));
			// The two values are 0 and 0, and per the text 0 means no limit. This setting and
			// maxsizeofalarmstorage are meant to be set together by description only.
			AddSetting(_tsm.CreateSetting(@"alarmmanager\storage\maxnumofalarms", 0, 0, @"Optional limitation of the at most configurable number of alarms that can be stored in the alarm database.
A value of 0 [default] means that there is no limitation. Any positive value defines the maximum number of alarms that are allowed.
Please remark: This setting affects the option 'Maximum number of records' only! 
Therefore it is recommended to configure 'alarmmanager\\storage\\HideNoLimit' and 'alarmmanager\\storage\\maxsizeofalarmstorage' too."));
			AddSetting(_tsm.CreateSetting(@"alarmmanager\storage\maxsizeofalarmstorage", 0, 0, @"Optional limitation of the at most configurable maximum size of the alarmstorage in bytes.
A value of 0 [default] means that there is no limitation. Any positive value defines the maximum number of bytes that are allowed.
Please remark: This setting affects the option 'Maximum storage size' only!
Therefore it is recommended to configure 'alarmmanager\\storage\\HideNoLimit' and 'alarmmanager\\storage\\maxnumofalarms' too."));
			// This is another pair of zeros, again with 0 meaning no limit. The text gives a rough
			// 100-byte-per-entry figure for sizing.
			AddSetting(_tsm.CreateSetting(@"alarmmanager\sorting\maxnumalarmsforhistory", 0, 0, @"Optional limitation of the maximum number of alarms that can be used for sorting in history mode. This setting can be
used if limited amounts of RAM should be used for sorting alarms.
A value of 0 [default] means that there is no limitation. Any positive value defines the maximum number of alarms measured over all alarmtables
and visualization clients that allow being sorted. If this number is exceeded then sorting further alarm tables is no longer possible.
Please reamrk: If calculating this value you can consider that a single historic alarm entry may take more than 100 bytes of RAM (depending on the configuration) 
per sorted alarmtable and per sorting visualization client."));
			// This call passes two bools, false and false, and false keeps sorting enabled.
			AddSetting(_tsm.CreateSetting(@"alarmmanager\sorting\disabledforhistory", false, false, @"Optional limitation of the sorting feature of historic alarms in the alarm table.
A value of false [default] means that sorting is possible. A value of true means that it is not possible to sort historical alarms in the alarm table."));
		}

		/// <summary>
		/// Registers trendrecording\ settings, mostly int defaults with one unit string.
		/// </summary>
		private void RegisterTrendSettings()
		{
			AddSetting(_tsm.CreateSetting(@"trendrecording\disabled", false, @"Boolean:
0 (=False): Trend recording is enabled [Default].
1 (=True): Trend recording is disabled in the runtime, i.e. the programming system does not allow to insert a trend recording"));
			// The page size is 4096, and the same Version value fills both version positions,
			// mirroring the alarm page size setting.
			AddSetting(_tsm.CreateSetting(@"trendrecording\pagesize", 4096, @"The page size in bytes of the sqlite trend storage database", "CmpCAAStorage", new Version(3, 5, 11, 10), new Version(3, 5, 11, 10)));
			AddSetting(_tsm.CreateSetting(@"trendrecording\maxnumofrecords", 10, @"Default value for the trend configuration 'Max. number of records' (i.e. the max. number of variables of the trend recording)"));
			AddSetting(_tsm.CreateSetting(@"trendrecording\storeeverynmillis", 10000, @"Default value for the trend configuration 'Store every N milliseconds'"));
			// The limit type defaults to 2, storage size, while the alarm counterpart registers 0
			// and 2 as two values.
			AddSetting(_tsm.CreateSetting(@"trendrecording\limit", 2, @"Defines the default storage limit type to use:
0: No limit.
1: Maximum number of records.
2: Maximum storage size [Default]"));
			// The default 16777216 is 16 MiB, which is the storage-size case under limit type 2.
			AddSetting(_tsm.CreateSetting(@"trendrecording\limitvalue", 16777216, @"Default value for the limit to use according to the currently selected limit type:
0: (Not used).
1: Number of records.
2: Storage size in bytes"));
			AddSetting(_tsm.CreateSetting(@"trendrecording\MaxValueNumberOfRecords", 0, @"Maximum possible value, when the limit 'Number of records' is used.
It is not possible, to enter a larger value in the editor.
Default:  0, means: no limitation in the editor."));
			// MaxValueStorageSize and MaxUnitStorageSize work as a pair: a value of 0 means no
			// editor limit, and the unit defaults to "B".
			AddSetting(_tsm.CreateSetting(@"trendrecording\MaxValueStorageSize", 0, @"Maximum possible value, when the limit 'Storage size' is used. It is not possible, to enter a larger value in the editor.
The value will be evaluated together with the unit and calculated into a byte-value. The unit is set in the setting 'trendrecording\\MaxValueStorageSize'.
Default:  0, means: no limitation in the editor."));
			AddSetting(_tsm.CreateSetting(@"trendrecording\MaxUnitStorageSize", "B", @"Maximum unit for the StorageSize.
Possible values are: B, KB, MB, GB (no unit larger than GB, as the editor is also limit to this value)
The unit will be evaluated together with the value, set in 'trendrecording\\MaxValueStorageSize'."));
			// This call passes two bools, false and false, as in the alarm HideNoLimit setting.
			AddSetting(_tsm.CreateSetting(@"trendrecording\HideNoLimit", false, false, @"Boolean:
0: Radio button 'No limit' in the limit selection is visible. [Default].
1: Radio button 'No limit' in the limit selection is hidden. "));
		}

		/// <summary>
		/// Registers taskconfiguration\ settings and one runtime_features key. Numeric limits are
		/// ints, while times and several ids are strings.
		/// </summary>
		private void RegisterTaskSettings()
		{
			// The watchdog sensitivity default is the string "1", not an int. An int override in
			// GetSetting therefore produces a copy.
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\default-watchdog-sensitivity", "1", @"defining the default watchdog sensitivity"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\watchdog-enabled", false, @"IEC Task Watchdog is enabled"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\default-watchdog-time", "", @"The default watchdog time"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\supportprofiling", false, @"obsolete: The Profiling functionality is supported, the resp. dialogs are available in the Task-Editor"));
			// This runtime_features key is registered from the task group, after
			// RegisterRuntimeSettings has already run.
			AddSetting(_tsm.CreateSetting(@"runtime_features\cycle_control_in_iec", false, @"1 = Task FB is always called, irrespective of the application status. The task FB uses this switch to check the status of the task and no longer calls the task POUs in stop state. 0 = CmpApp in the runtime system must evaluate the status of an application and call the task FB accordingly."));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\supportmicroseconds", false, @"1= IEC task cycles in the microsecond range are supported. 0= IEC task cycles in the microsecond range are NOT supported. Only tasks in the millisecond range can be projected. "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\supportfreewheeling", true, @"1= free-running IEC tasks are supported; 0= free-running IEC tasks are NOT supported"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\supportinterval", true, @"1= cyclical IEC tasks are supported; 0= cyclical IEC tasks are NOT supported "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\supportexternal", false, @"1= external event-driven IEC tasks are supported; 0= external event-driven IEC tasks are NOT supported "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\supportevent", false, @"1= event-driven IEC tasks are supported; 0= event-driven IEC tasks are NOT supported "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\supportextendedwatchdog", false, @"1= watchdog monitoring of IEC tasks is supported; 0= watchdog monitoring of IEC tasks is NOT supported"));
			// The default 400000000 microseconds equals 400 seconds.
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\watchdogtimemax_us", 400000000, @"Maximum watchdog time; a value exceeding the maximum length within the task configuration will lead to compile errors"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\maxwatchdogsensitivity", 10, @"Maximum watchdog sensitivity; a value exceeding the maximum will lead to compile errors"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\supportstatus", false, @"1= Status IEC tasks are supported; 0= Status IEC tasks are NOT supported"));
			// All task-count maxima default to 1.
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\maxnumoftasks", 1, @"Maximum number of IEC tasks "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\maxeventtasks", 1, @"Maximum number of event-driven IEC tasks "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\maxstatustasks", 1, @"Maximum number of status tasks "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\maxintervaltasks", 1, @"Maximum number of cyclical IEC tasks "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\maxexternalevents", 1, @"Maximum number of external event-driven IEC tasks "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\maxfreetasks", 1, @"Maximum number of free-running IEC tasks "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\defaulttaskpriority", 0, @"Standard priority of an IEC task "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\mintaskpriority", 0, @"Minimum priority for an IEC task (maximum task priority)"));
			// The min and max priorities are 0 and 15. Per the descriptions the numeric order is
			// inverted relative to importance, so 0 is the maximum task priority.
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\maxtaskpriority", 15, @"Maximum priority for an IEC task (minimum task priority)"));
			// The cycle time default is the string "t#20ms".
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\cycletimedefault", "t#20ms", @"Default values for the cycle time"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\externaleventcycletime", false, @"Cycle time for an external event task"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\cycletimemin_us", 0, @"Minimum length of time interval; a value under-running the minimum length within the task configuration will lead to compile errors"));
			// int.MaxValue microseconds is about 2147 seconds, the registered upper bound.
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\cycletimemax_us", int.MaxValue, @"Maximum length of time interval; a value exceeding the maximum length within the task configuration will lead to compile errors "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\systemtick", "", @"The cycle time must be a integral multiple of the systemtick"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\timesliceplc_percent", 0, @"Cycle time must be a multiple of a calculated factor"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\prohibit-duplicate-priorities", false, @"Duplicate use of the same priority for different tasks is not allowed"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\externalevents", "", @"List of names of supported external events "));
			// This is a dynamic section, so individual priority entries are not registered.
			AddSetting(_tsm.CreateDynamicSection(@"taskconfiguration\priorityinfo", @"In this section the meaning of the task priorities can be described. An information icon shows the priority information in the tooltip of the configuration window "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\systemevents\library", "", @"Name of a library containing general functions needed for event handling; the library will be included automatically in the project when using the event function"));
			// The systemevent settings are registered once, under a fixed systemevent path without
			// an index. Each defaults to an empty string, including the ids the text calls
			// integers.
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\systemevents\systemevent\eventname", "", @"Name for event "));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\systemevents\systemevent\description", "", @"Short description for event"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\systemevents\systemevent\component-id", "", @"Integer ID of the component providing the event as defined in the library specified by setting library"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\systemevents\systemevent\event-id", "", @"Integer ID of the event as defined in the library specified by setting library"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\systemevents\systemevent\parameter-id", "", @"Integer ID of the parameter structure as defined in the library specified by setting library"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\systemevents\systemevent\parameter-version", "", @"Version of the event parameter, as defined in the library specified by setting library"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\systemevents\systemevent\parameter-struct", "", @"Name of the parameter structure as defined in the library specified by setting library"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\externalevents\externalevent\name", "", "obsolete"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\externalevents\externalevent\description", "", "obsolete"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\externalevents\externalevent\id", -1, "obsolete"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\externalevents\externalevent\parameterlist", "", "obsolete"));
			// The default "-2,-1,-3,0-3" lists -2 first. According to the description the first
			// entry is the default core for a task, so that default is -2 (FixedPinned).
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\multicore-cores", "-2,-1,-3,0-3", @"Number of cores used for IEC-Tasks. Also the core numbers are defined
                    Examples for allowed values:
                    -1:    SequencialPinned
                    -2:    FixedPinned
                    -3:    FreeFloating
                    0 :    Only core number 0 can be configured. 
                    2 :    Only core number 2 can be configured.
                    0-3:   QuadCore target. Core 0,1,2 or 3 can be configured.
                    0,2,6-7: 8 Core target, but not all cores are configurable
                    -1,0,3 : Every core (-1) or core 0 or core 3 can be configured
                    the first core in the list is the default used for a task"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\taskgroups\taskgroups-editable", true, @"The task groups can be edited within the taskconfiguration editor"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\taskgroups\taskgroup\groupname", "", @"Name of the task group"));
			// The task-group core defaults to -1, which the text calls undefined.
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\taskgroups\taskgroup\core", -1, @"The core number of the task group. -1 = undefined"));

			AddSetting(_tsm.CreateSetting(@"taskconfiguration\applicationtasks\defaulttaskpriority", 0, @"Standard priority of an IEC task"));
			// The cycle time and kind-of-task defaults under applicationtasks are null. With
			// GetSetting, a null override returns the stored object.
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\applicationtasks\cycletimedefault", null, @"Default values for the cycle time"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\applicationtasks\defaultkindoftask", null, @"Default values for the kind of task"));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\applicationtasks\defaulteventname", null, @"<TODO>"));

			// The datasources task priority is 31, with the Version in the second version
			// position.
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\applicationtasks\datasources\defaulttaskpriority", 31, @"Priority of the datasources task.", "", null, new Version(3, 5, 10, 0)));
			AddSetting(_tsm.CreateSetting(@"taskconfiguration\applicationtasks\datasources\cycletimedefault", null, @"Default value for the cycle time of the datasources task."));
		}

		/// <summary>
		/// Registers symbolconfiguration\ settings. Every call here carries "CmpIecVarAccess" as
		/// the component argument.
		/// </summary>
		private void RegisterSymbolConfigSettings()
		{
			// This call passes two bools, true and false. The description labels 1 as the default
			// and 0 as recommended.
			AddSetting(_tsm.CreateSetting(@"symbolconfiguration\generate_as_separate_application", true, false, @"Boolean:
			0: Symbolconfiguration is generated in father application [recommended setting for new devices]
			1: Symbolconfiguration is generated as a separate child application [Default]
			(This setting is only valid if 'symbolconfiguration\\transfer_xml_only' is false.", "CmpIecVarAccess"));
			AddSetting(_tsm.CreateSetting(@"symbolconfiguration\transfer_xml_only", false, @"This setting is obsolete. Use the settings 'symbolconfiguration\transfer_xml' and 'symbolconfiguration\transfer_iecvaraccess_code' instead.
				  Only the XML will be generated, but no binary symbol information or code is actually generated nor downloaded to the device. This is useful for very small devices, or when the symbol configuration logic is on a different device. Usually is combined with the 'symbolconfiguration\\generate_address_info' setting.", "CmpIecVarAccess"));
			AddSetting(_tsm.CreateSetting(@"symbolconfiguration\transfer_xml", false, @"The generated XML will be downloaded to the device.", "CmpIecVarAccess"));
			AddSetting(_tsm.CreateSetting(@"symbolconfiguration\transfer_code", true, @"The code and binary information for symbols is generated and downloaded to the device.", "CmpIecVarAccess"));
			AddSetting(_tsm.CreateSetting(@"symbolconfiguration\generate_address_info", false, @"Include the address information in the generated XML file. This can be used to implement symbolic access without the IecVarAccess component and library, for example directly by a different runtime component, or via the monitoring protocol (PLCHandler library). Useful for small PLCs which don't support OPC or even Symbol Configuration.", "CmpIecVarAccess"));
			AddSetting(_tsm.CreateSetting(@"symbolconfiguration\max-area-size", -1, @"Integer defining the maximums size [in bytes] of the memory area for the symbol configuration if it is generated as separate child application.", "CmpIecVarAccess"));

			// The default is the string "Allowed", and the Version goes in the second version
			// position.
			AddSetting(_tsm.CreateSetting(@"symbolconfiguration\include_opcua_information", "Allowed", @"Setting whether the runtime supports and needs extended symbol information (e. G. for OPC UA support): 
                - 'Forced': The feature is selected, and the user cannot edit it. (This hardwires and disables the corresponding checkboxes in the wizard and the symbol config editor.)
                - 'Enabled': The feature is selected, but the user can change it.
                - 'Allowed': The feature is disabled, but the user can change it. (This is the default value if the setting is not present, and the default behaviour for older compiler versions.)
                - 'Forbidden': The feature is disabled, and the user cannot enable it. (This also hides or disables the corresponding settings in the wizard and the symbol config editor.) ",
                "CmpIecVarAccess", null, new Version(3, 5, 11, 0)));
			// The default is "Forbidden", and the same Version fills both positions. Per the text,
			// this setting depends on two other symbolconfiguration keys.
			AddSetting(_tsm.CreateSetting(@"symbolconfiguration\allow_calls_through_opcua", "Forbidden", @"Setting whether the runtime supports calls into IEC code via IecVarAccess (e. G. for extended UPC UA support).
                This setting will be ignored if 'symbolconfiguration\include_opcua_information' is set to 'Forbidden', or 'symbolconfiguration\generate_as_separate_application' is not set to 'false'. 
                - 'Forced': The feature is selected, and the user cannot edit it. (This value is not recommended, as this feature implies some compile-time overhead.)
                - 'Enabled': The feature is selected, but the user can change it.
                - 'Allowed': The feature is disabled, but the user can change it. (This is the recommended value if the runtime actually supports calls, e. G. through an OPC UA Server or other extension.)
                - 'Forbidden': The feature is disabled, and the user cannot enable it. (This is the default value if the setting is not present, and also hides or disables the corresponding settings in the wizard and the symbol config editor.) ",
                "CmpIecVarAccess", new Version(3, 5, 11, 0), new Version(3, 5, 11, 0)));
        }

		/// <summary>
		/// Unlike the other groups, most defaults here come from the helper passed in, which was
		/// built from the user option key. This call order produces the helper's values when
		/// RegisterAllSettings runs; later changes to the helper are not reflected in the stored
		/// objects.
		/// </summary>
		private void RegisterRecipeManSettings(RecipeManOptionsHelper recipeManOptionsHelper)
		{
			// The component argument is a single comma-separated string of five names.
			AddSetting(_tsm.CreateSetting(@"recipemanagement\supportedbydevice", true, @"This setting describes if the device supports the recipemanagement in the runtime", "SysFile,SysSem,SysMem,SysDir,CmpLog"));
			// The helper's StorageType is cast to int before registration, so DefaultValue is an
			// int. Per the description, 0 means binary and 1 means textual.
			AddSetting(_tsm.CreateSetting(@"RecipeManager\StorageType", (int)recipeManOptionsHelper.StorageType, @"With this setting the default storage type of a new created RecipeManager can be defined.
            0 = Binary
            1 = Textual"));
			// FileExtension, FilePath, TokenSeparator, ColumnList and AutoSaveRecipes are each
			// passed straight from the helper as the default.
			AddSetting(_tsm.CreateSetting(@"RecipeManager\FileExtension", recipeManOptionsHelper.FileExtension, @"With this setting the default file extension of a new created RecipeManager can be defined."));
			AddSetting(_tsm.CreateSetting(@"RecipeManager\FilePath", recipeManOptionsHelper.FilePath, @"With this setting the default file path of a new created RecipeManager can be defined."));
			AddSetting(_tsm.CreateSetting(@"RecipeManager\TokenSeparator", recipeManOptionsHelper.TokenSeparator, @"With this setting the default token separator of a new created RecipeManager can be defined."));
			AddSetting(_tsm.CreateSetting(@"RecipeManager\SelectedColumns", recipeManOptionsHelper.ColumnList, @"With this setting the default selected columns of a new created RecipeManager can be defined."));
			AddSetting(_tsm.CreateSetting(@"RecipeManager\AutoSaveRecipes", recipeManOptionsHelper.AutoSaveRecipes, @"With this setting the default for the option 'auto save recipes' of a new created RecipeManager can be defined."));
			// RecipesInPlc is the only RecipeManager setting here with a literal default, true,
			// instead of a helper value.
			AddSetting(_tsm.CreateSetting(@"RecipeManager\RecipesInPlc", true, @"With this setting the default can be set if the recipe management should be used in the PLC."));
		}

		/// <summary>
		/// Registers device-user-management\, onlinemanager\ and online\ settings from one method.
		/// </summary>
		private void RegisterOnlineManagerSettings()
		{
			// The XML fragments for users and rights both default to null.
			AddSetting(_tsm.CreateSetting(@"device-user-management\users-and-groups", null, @"An XML-fragment containing the predefined users and groups for a device"));
			AddSetting(_tsm.CreateSetting(@"device-user-management\rights", null, @"An XML-fragment containing the predefined rights for a device"));
			AddSetting(_tsm.CreateSetting(@"device-user-management\show-access-rights-page", false, "With this setting the 'Access Rights' page can be activated."));

			// The path is a regular string, so \\ is one backslash. The default 65536 is 64 KiB.
			AddSetting(_tsm.CreateSetting("onlinemanager\\communication-buffer-size", 65536, "size of the communication buffer. The target setting is only used for creating offline bootapplication. For online communication the size is transmitted at login."));
			AddSetting(_tsm.CreateSetting(@"online\close_windows_on_bootproject", false, @"all windows get closed when creating a boot project. "));
			AddSetting(_tsm.CreateSetting(@"online\download\preserve-application", false, @"If set, no child applications are supported"));
			// The default 200 is an int, which falls inside the 10–1000 range the text gives.
			AddSetting(_tsm.CreateSetting(@"onlinemanager\monitoring-interval", 200, @"The interval for sending monitoring requests. Valid range is 10ms - 1000ms."));
			AddSetting(_tsm.CreateSetting(@"online\customizedonlinemgr", false, @"If true then the a custom online manager is used. A system interface which implements ILegacyOnlineManager is required. It is used for example to connect to a ELREVIA V2.3 runtime."));
		}

		/// <summary>
		/// The image pool support flag defaults to true, and RLE compression defaults to false.
		/// </summary>
		private void RegisterImagePoolSettings()
		{
			AddSetting(_tsm.CreateSetting(@"imagepool\supportedbydevice", true, @"This setting can be set on the plc where the imagepool can be inserted"));
			AddSetting(_tsm.CreateSetting(@"imagepool\rlecompression", false, @"If this value is set to true, then this image pool object opens the RLE compression editor for choosing an image file"));
		}

		/// <summary>
		/// Registers odx\ settings. The export flag is false, and the four base-variant references
		/// default to empty strings.
		/// </summary>
		private void RegisterODXSettings()
		{
			AddSetting(_tsm.CreateSetting(@"odx\support-odx-export", false, @"Defines if ODX export is supported for this device."));
			
			AddSetting(_tsm.CreateSetting(@"odx\base-variant\base-variant-id-ref", "", @"Defines the base variant ECU ID which should be used for inheritance."));
			AddSetting(_tsm.CreateSetting(@"odx\base-variant\base-variant-dlc-ref", "", @"Defines the diagnostic layer ID containing the base variant defined by target setting base-variant-id-ref."));
			AddSetting(_tsm.CreateSetting(@"odx\base-variant\variantidentification-diagcomm-shortname", "", @"Defines the short name of the Variant Identification service defined by the Base Variant (used as DIAG_COMM-SNREF)."));
			AddSetting(_tsm.CreateSetting(@"odx\base-variant\variantidentification-out-param-shortname", "", @"Defines the short name of the out parameter in the Variant Identification service (used as OUT-PARAM-IF-SNREF)."));
		}
		
		/// <summary>
		/// Registers OPC UA settings under two families, runtime_features\ and opcuaserver\, each
		/// with a component name and versions.
		/// </summary>
		private void RegisterOPCUASettings()
		{
			// The client and server flags each use the same Version value in both positions.
			AddSetting(_tsm.CreateSetting(@"runtime_features\opcua_client_supported", false, @"Setting whether the runtime supports the OPC UA Client.", "CmpOPCUAClient", new Version(3, 5, 16, 0), new Version(3, 5, 16, 0)));

			AddSetting(_tsm.CreateSetting(@"runtime_features\opcua_server_supported", false, @"Setting whether the runtime supports the OPC UA Server. This setting is required to use custom information models in ELREVIA.", "CmpOPCUAServer", new Version(3, 5, 17, 0), new Version(3, 5, 17, 0)));

			// builtintypes puts its Version in the first position only, while arraywithproperties
			// fills both positions.
			AddSetting(_tsm.CreateSetting(@"opcuaserver\features\builtintypes", false, @"The usage of OPC UA built in types like NodeId or ByteString requires support from the runtime system.", "CmpOPCUAServer", new Version(3, 5, 18, 0)));
			AddSetting(_tsm.CreateSetting(@"opcuaserver\features\arraywithproperties", false, @"Decorating variables which are arrays with additional properties like engineering units requires support from the runtime system.", "CmpOPCUAServer", new Version(3, 5, 18, 0), new Version(3, 5, 18, 0)));

			// The default is string.Empty, which is the same value as "", and the Version fills
			// the first version position after an empty component string.
			AddSetting(_tsm.CreateSetting(@"opcuaserver\informationmodels", string.Empty, @"List of URIs of opc ua information models which are already pre-installed on the runtime system.
                 For this information models the NodeSet2.xml will not be transported to the runtime.
				 Additionally ELREVIA will check that the application does not require a more recent version of the information model than is available on the runtime.
                 An Example of how to define such a model is: 
<ts:setting name=""http://opcfoundation.org/UA/"" type=""string"" access=""visible"">
  <ts:value>2020-05-15</ts:value>
</ts:setting>", "", new Version(3, 5, 17, 0)));
		}

		/// <summary>
		/// Registers a single softmotion\ setting.
		/// </summary>
		private void RegisterSoftMotionSettings()
		{
			// The default is the int 0, not a bool. GetSetting(path, false) would produce a copy,
			// because object.Equals(0, false) is false.
			AddSetting(_tsm.CreateSetting(@"softmotion\enabled", 0, @"Defines whether SoftMotion is enabled by default for this device:
                0: SoftMotion is not enabled for this device. It can be enabled by a command. [Default]
                1: SoftMotion is enabled for this device. Use this value for motion controllers."));
		}

		/// <summary>
		/// The overload used by all the Register* methods. It discards both the success flag and
		/// the existing entry, so a duplicate path during registration is dropped with no signal.
		/// </summary>
		private void AddSetting(IRegisteredTargetSetting setting)
		{
			IRegisteredTargetSetting alreadyRegisteredSetting;
			// Delegates to the public overload, so registration and external additions share the
			// same first-wins check.
			AddSetting(setting, out alreadyRegisteredSetting);
		}

		#region ITargetSettingsProvider Members

		/// <summary>
		/// Returns the stored object itself through the dictionary indexer, not a copy. Changes
		/// made later by ForceOverrideSetting are therefore visible to every caller already holding
		/// the result. The method is virtual, and the two-argument overload calls it.
		/// </summary>
		public virtual IRegisteredTargetSetting GetSetting(string path)
		{
			return _targetSettings[path];
		}

		/// <summary>
		/// Gives a view of a setting with a different default without touching the catalog.
		/// Example: stored default false, override true, gives a copy with DefaultValue true. An
		/// override of false gives the stored object itself.
		/// </summary>
		public virtual IRegisteredTargetSetting GetSetting(string path, object ovrDefaultValue)
		{
			// The result of the virtual lookup is cast with as. An entry that is not a
			// RegisteredTargetSetting becomes null, so this overload returns null for it even
			// though the single-argument overload returns the entry.
			RegisteredTargetSetting setting = GetSetting(path) as RegisteredTargetSetting;
			// object.Equals compares by value and type. For example, a boxed int 30 against a
			// boxed int 30 is equal, so the stored object is returned; an int 30 against "30" is
			// not equal, so a copy is made.
			if (setting != null && !object.Equals(setting.DefaultValue, ovrDefaultValue))
			{
				// Duplicating before the assignment keeps the registered object's DefaultValue
				// unchanged for all other callers.
				setting = setting.Duplicate();
				setting.DefaultValue = ovrDefaultValue;
			}

			// Returns either the stored object (defaults already equal), a copy carrying the
			// override, or null if the cast failed.
			return setting;
		}

		/// <summary>
		/// Changes the stored object in place, so every holder of the instance returned by
		/// GetSetting sees the forced state. An unknown path, or an entry that is not a
		/// RegisteredTargetSetting, makes the call do nothing with no signal.
		/// </summary>
		public void ForceOverrideSetting(string path, object forcedValue)
		{
			// The ContainsKey check guards the indexer read on the next line.
			if (_targetSettings.ContainsKey(path))
			{
				RegisteredTargetSetting setting = _targetSettings[path] as RegisteredTargetSetting;
				if (setting != null)
				{
					// The value is assigned before Forced is raised. Within one thread, the forced
					// value is therefore already in place whenever the flag reads true.
					setting.ForcedValue = forcedValue;
					setting.Forced = true;
				}
			}
		}

		/// <summary>
		/// This undoes ForceOverrideSetting on the stored object. It has the same silent no-op for
		/// unknown paths or other implementations, and it can be called on a setting that was never
		/// forced.
		/// </summary>
		public void UnforceOverrideSetting(string path)
		{
			if (_targetSettings.ContainsKey(path))
			{
				RegisteredTargetSetting setting = _targetSettings[path] as RegisteredTargetSetting;
				if (setting != null)
				{
					// The flag is cleared before the value is dropped, the reverse of the order
					// used in ForceOverrideSetting.
					setting.Forced = false;
					setting.ForcedValue = null;
				}
			}
		}

		/// <summary>
		/// Returns false and hands back the object already stored when the path is taken; the new
		/// object is then discarded, not merged. On true, the out value is whatever TryGetValue
		/// leaves for a missing key. setting.Path is read directly, so the argument must not be
		/// null.
		/// </summary>
		public bool AddSetting(IRegisteredTargetSetting setting, out IRegisteredTargetSetting alreadyRegisteredSetting)
		{
			// The dictionary lookup by Path is the only duplicate check. Two objects with the same
			// Path text collide no matter what other content they carry.
			if (_targetSettings.TryGetValue(setting.Path, out alreadyRegisteredSetting))
			{
				return false;
			}

			// Add runs only after the TryGetValue miss, so this path is not yet present when it is
			// added.
			_targetSettings.Add(setting.Path, setting);
			return true;
		}

		/// <summary>
		/// Adds each setting through the same first-wins check and ignores the result. If the
		/// sequence repeats a path, the first occurrence is kept, as are entries registered before
		/// the call.
		/// </summary>
		public void AddSettings(IEnumerable<IRegisteredTargetSetting> settings)
		{
			foreach (IRegisteredTargetSetting setting in settings)
			{
				IRegisteredTargetSetting temp;
				AddSetting(setting, out temp);
			}
		}

		#endregion
	}
}
