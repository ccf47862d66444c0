/*
 * Registers three struct types for EtherCAT process-data objects (PDOs) with a device description
 * builder. One is an entry struct holding unsigned layout fields and slot-dependency flags, and
 * one is an info struct of text fields. The third is a PDO struct holding counts, the index,
 * flags, sync manager and sync unit numbers, and the name. English string references are created
 * first, and each struct component is then bound to one of them. The struct types live only in the
 * builder and nothing is returned, so the caller decides when this runs during description
 * building.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.LegacyOnlineManager;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Ethercat
{
	#region EthercatDeviceDescriptionConverter
	public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter
	{
		/// <summary>
		/// Reads no device data: every name, type prefix and description comes from constants, so
		/// each call adds the same set of types to the given builder. Each group's AddStringRef
		/// calls come before the AddComponent calls that take their results, because those
		/// components need an existing string reference as an argument.
		/// </summary>
		private void CreatePdoStructs(IBuilder3 builder)
		{
			{
				// Every AddStringRef here passes one constant as both key and text under LANG_E,
				// so each English description is the parameter identifier itself.
				builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_ENTRY, ETCConstants.ETC_PARAMETER_PDO_ENTRY);
				IBuilderStringRef iEntryIndex = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_INDEX, ETCConstants.ETC_PARAMETER_ENTRY_INDEX);
				IBuilderStringRef iEntrySubIndex = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX, ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX);
				IBuilderStringRef iEntrySize = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_SIZE, ETCConstants.ETC_PARAMETER_ENTRY_SIZE);
				IBuilderStringRef iEntryOffset = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_OFFSET, ETCConstants.ETC_PARAMETER_ENTRY_OFFSET);
				IBuilderStringRef iEntryDependOnSlot = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT);
				IBuilderStringRef iEntryDependOnSlotGroup = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP);
				IBuilderStringRef iEntryOwerwrittenByModule = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_OVERWRITTENBYMODULE, ETCConstants.ETC_PARAMETER_ENTRY_OVERWRITTENBYMODULE);
				IBuilderStringRef iEntrySafetyPDOTypeMaster = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_SAFETYPDOTYPEMASTER, ETCConstants.ETC_PARAMETER_ENTRY_SAFETYPDOTYPEMASTER);
				IBuilderStringRef iEntrySafetyPDOTypeSlave = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_SAFETYPDOTYPESLAVE, ETCConstants.ETC_PARAMETER_ENTRY_SAFETYPDOTYPESLAVE);
				IBuilderStringRef iEntryNameDescription = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_NAME, ETCConstants.ETC_PARAMETER_ENTRY_NAME);
				IBuilderStringRef iEntryDataTypeDescription = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE, ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE);
				IBuilderStringRef iEntryDefaultDescription = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT, ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT);
				IBuilderStringRef iEntryCommentDescription = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_COMMENT, ETCConstants.ETC_PARAMETER_ENTRY_COMMENT);
				// Both struct types are created before any component is added. The entry struct
				// carries the binary layout, with index, subindex, size and offset using the
				// unsigned prefix, plus two bool slot-dependency flags. The info struct carries
				// text metadata.
				IBuilderStructType iEntry = builder.AddStructType(ETCConstants.ETC_PARAMETER_PDO_ENTRY);
				IBuilderStructType iEntryInfo = builder.AddStructType(ETCConstants.ETC_PARAMETER_PDO_INFO);
				// Each entry and info component receives its string reference twice: once as the
				// fourth AddComponent argument and once through SetDescription on the returned
				// component. The third argument is null for every component in this method.
				iEntry.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_INDEX, PREFIX_STD_UINT, null, iEntryIndex).SetDescription(iEntryIndex);
				iEntry.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_SUBINDEX, PREFIX_STD_UINT, null, iEntrySubIndex).SetDescription(iEntrySubIndex);
				iEntry.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_SIZE, PREFIX_STD_UINT, null, iEntrySize).SetDescription(iEntrySize);
				iEntry.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_OFFSET, PREFIX_STD_UINT, null, iEntryOffset).SetDescription(iEntryOffset);
				iEntry.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT, PREFIX_STD_BOOL, null, iEntryDependOnSlot).SetDescription(iEntryDependOnSlot);
				iEntry.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP, PREFIX_STD_BOOL, null, iEntryDependOnSlotGroup).SetDescription(iEntryDependOnSlotGroup);
				// All four info fields use the string prefix, so name, data type, default and
				// comment are kept as text rather than typed values.
				iEntryInfo.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_NAME, PREFIX_STD_STRING, null, iEntryNameDescription).SetDescription(iEntryNameDescription);
				iEntryInfo.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_DATATYPE, PREFIX_STD_STRING, null, iEntryDataTypeDescription).SetDescription(iEntryDataTypeDescription);
				iEntryInfo.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_DEFAULT, PREFIX_STD_STRING, null, iEntryDefaultDescription).SetDescription(iEntryDefaultDescription);
				iEntryInfo.AddComponent(ETCConstants.ETC_PARAMETER_ENTRY_COMMENT, PREFIX_STD_STRING, null, iEntryCommentDescription).SetDescription(iEntryCommentDescription);

				// String references for the PDO struct follow the same key-equals-text pattern as
				// the entry group above.
				IBuilderStringRef iPdoNumberOfExcludes = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES);
				IBuilderStringRef iPdoNumberOfEntries = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES);
				IBuilderStringRef iPdoIndex = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_INDEX, ETCConstants.ETC_PARAMETER_PDO_INDEX);
				IBuilderStringRef iPdoName = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_NAME, ETCConstants.ETC_PARAMETER_PDO_NAME);
				IBuilderStringRef iPdoFixed = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_FIXED, ETCConstants.ETC_PARAMETER_PDO_FIXED);
				IBuilderStringRef iPdoMandatory = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_MANDATORY, ETCConstants.ETC_PARAMETER_PDO_MANDATORY);
				IBuilderStringRef iPdoVirtual = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_VIRTUAL, ETCConstants.ETC_PARAMETER_PDO_VIRTUAL);
				IBuilderStringRef iPdoSyncManager = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_SM, ETCConstants.ETC_PARAMETER_PDO_SM);
				IBuilderStringRef iPdoSyncUnit = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PDO_SU, ETCConstants.ETC_PARAMETER_PDO_SU);
				// These two use the ENTRY_ dependency constants, so they are created under the
				// same keys as iEntryDependOnSlot and iEntryDependOnSlotGroup.
				IBuilderStringRef iPdoDependOnSlot = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT);
				IBuilderStringRef iPdoDependOnSlotGroup = builder.AddStringRef(ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP, ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP);
				// The PDO struct is registered under the RxTx PDO type constant. Its exclude
				// count, entry count, sync manager and sync unit use the signed int prefix, while
				// the PDO index uses the unsigned prefix like the entry index.
				IBuilderStructType iPdo = builder.AddStructType(ETCConstants.ETC_PARAMETER_PDO_TYPE_RXTX);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFEXCLUDES, PREFIX_STD_INT, null, iPdoNumberOfExcludes);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_NUMBEROFENTRIES, PREFIX_STD_INT, null, iPdoNumberOfEntries);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_INDEX, PREFIX_STD_UINT, null, iPdoIndex);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_FIXED, PREFIX_STD_BOOL, null, iPdoFixed);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_MANDATORY, PREFIX_STD_BOOL, null, iPdoMandatory);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_VIRTUAL, PREFIX_STD_BOOL, null, iPdoVirtual);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_SM, PREFIX_STD_INT, null, iPdoSyncManager);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_SU, PREFIX_STD_INT, null, iPdoSyncUnit);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_NAME, PREFIX_STD_STRING, null, iPdoName);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT, PREFIX_STD_BOOL, null, iPdoDependOnSlot);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP, PREFIX_STD_BOOL, null, iPdoDependOnSlotGroup);
				// The last three components take the overwritten-by-module and safety master/slave
				// references created in the entry group; those three references are used only by
				// this PDO struct, not by the entry struct.
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_OVERWRITTENBYMODULE, PREFIX_STD_BOOL, null, iEntryOwerwrittenByModule);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_SAFETYPDOTYPEMASTER, PREFIX_STD_BOOL, null, iEntrySafetyPDOTypeMaster);
				iPdo.AddComponent(ETCConstants.ETC_PARAMETER_PDO_SAFETYPDOTYPESLAVE, PREFIX_STD_BOOL, null, iEntrySafetyPDOTypeSlave);
			}
		}
	}
	#endregion
}
