/*
 * Defines two struct types and their enums on a device description builder: one for IDN parameters
 * and one for SDO parameters. Each method adds a struct type under a constant name. For every
 * component it creates a string reference, passing the same constant as both id and text, and adds
 * the component with a standard type prefix taken from the class constants. Each struct's
 * transition component names a local enum type that the same method adds afterwards. Both methods
 * write only to the builder they are given and keep no state of their own.
 */
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Ethercat
{
  public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter, IDeviceDescriptionConverter, IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages
  {
    #region Build Helpers SoE
    /// <summary>
    /// Builds the IDN struct with eight components: IDN, value, size, abort-if-error, jump-to-line,
    /// line, transition and CHN. It then builds the enum that the transition component refers to.
    /// The method has no return value; all results live in the builder passed in.
    /// </summary>
    private void CreateIdnStructs(IBuilder3 builder)
    {
      // The struct is registered under the shared IDN struct constant, so any other code that
      // looks up that name depends on this call having run.
      IBuilderStructType idnStruct = builder.AddStructType(ETCConstants.SERCOS_STRUCT_IDN);
      string typePrefix = PREFIX_STD_UINT;
      IBuilderStringRef componentDescRef = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_SOE_IDN, ETCConstants.SERCOS_PARAMETER_SOE_IDN);
      // Plain components take a null value type and reuse the string reference twice: once when
      // added and once through SetDescription.
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_SOE_IDN, typePrefix, null, componentDescRef).SetDescription(componentDescRef);
      
      //value structure components
      typePrefix = PREFIX_STD_UDINT;
      componentDescRef = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_SOE_VALUE, ETCConstants.SERCOS_PARAMETER_SOE_VALUE);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_SOE_VALUE, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      //sizes structure components
      typePrefix = PREFIX_STD_UINT;
      componentDescRef = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_SOE_SIZE, ETCConstants.SERCOS_PARAMETER_SOE_SIZE);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_SOE_SIZE, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      //abort if error structure components
      typePrefix = PREFIX_STD_BOOL;
      componentDescRef = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_SOE_ABORTIFERROR, ETCConstants.SERCOS_PARAMETER_SOE_ABORTIFERROR);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_SOE_ABORTIFERROR, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      // jump to error line structure components
      typePrefix = PREFIX_STD_BOOL;
      componentDescRef = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_SOE_JUMPTOLINE, ETCConstants.SERCOS_PARAMETER_SOE_JUMPTOLINE);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_SOE_JUMPTOLINE, typePrefix, null, componentDescRef).SetDescription(componentDescRef);
      
      // error line structure components
      typePrefix = PREFIX_STD_UINT;
      componentDescRef = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_SOE_LINE , ETCConstants.SERCOS_PARAMETER_SOE_LINE);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_SOE_LINE, typePrefix, null, componentDescRef).SetDescription(componentDescRef);
      
      //transition structure components with integrated enum
      typePrefix = "localTypes:SoEInitCmdTransistion";
      // Unlike the plain components, the transition component gets a byte value type with default
      // "0" and no SetDescription call. With default 0, it starts at the PS member added further
      // down.
      IBuilderValueType byteValueType = builder.CreateValueType(PREFIX_STD_BYTE);
      byteValueType.SetDefaultValue("0");
      componentDescRef = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION, ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION);
      // The type prefix names the enum as localTypes:SoEInitCmdTransistion. The enum added at the
      // end of this method uses the same local name, so the two strings must be kept in step when
      // either changes.
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION, typePrefix, byteValueType, componentDescRef);

      //CHN structure components
      typePrefix = PREFIX_STD_WORD;
      // CHN is a word-typed component with its own word value type defaulting to "0". Like the
      // transition component, it is added without a description call.
      IBuilderValueType wordValueType = builder.CreateValueType(PREFIX_STD_WORD);
      wordValueType.SetDefaultValue("0");
      componentDescRef = builder.AddStringRef(null, ETCConstants.SERCOS_PARAMETER_SOE_CHN, ETCConstants.SERCOS_PARAMETER_SOE_CHN);
      idnStruct.AddComponent(ETCConstants.SERCOS_PARAMETER_SOE_CHN, typePrefix, wordValueType, componentDescRef);

      //enums definitions

      IBuilderValueType siValueType;
      IBuilderEnumType enumType;
      IBuilderStringRef enumNameRef;
      // Each enum member gets a newly created std:byte value type whose default holds the member's
      // number. Here that is 0 for PS, then 1 for SO, 2 for SP, 3 for OP, 4 for OS and 5 for IP.
      siValueType = builder.CreateValueType("std:byte");
      // The enum's base type "std:byte" is written as a literal here, while the components above
      // use the PREFIX_STD_BYTE constant.
      enumType = builder.AddEnumType("SoEInitCmdTransistion", "std:byte");
      siValueType.SetDefaultValue("0");
      // Member string references use ids of the form SoEInitCmdTransistion plus the two-letter
      // code, with the code alone as text. Member names use SoETransition plus the same code.
      enumNameRef = builder.AddStringRef(null, "SoEInitCmdTransistionPS", "PS");
      enumType.AddEnum("SoETransitionPS", siValueType, enumNameRef);
      siValueType = builder.CreateValueType("std:byte");
      siValueType.SetDefaultValue("1");
      enumNameRef = builder.AddStringRef(null, "SoEInitCmdTransistionSO", "SO");
      enumType.AddEnum("SoETransitionSO", siValueType, enumNameRef);
      siValueType = builder.CreateValueType("std:byte");
      siValueType.SetDefaultValue("2");
      enumNameRef = builder.AddStringRef(null, "SoEInitCmdTransistionSP", "SP");
      enumType.AddEnum("SoETransitionSP", siValueType, enumNameRef);
      siValueType = builder.CreateValueType("std:byte");
      siValueType.SetDefaultValue("3");
      enumNameRef = builder.AddStringRef(null, "SoEInitCmdTransistionOP", "OP");
      enumType.AddEnum("SoETransitionOP", siValueType, enumNameRef);
      siValueType = builder.CreateValueType("std:byte");
      siValueType.SetDefaultValue("4");
      enumNameRef = builder.AddStringRef(null, "SoEInitCmdTransistionOS", "OS");
      enumType.AddEnum("SoETransitionOS", siValueType, enumNameRef);
      // IP, value 5, is the last member here. The SDO enum below stops at OS with value 4.
      siValueType = builder.CreateValueType("std:byte");
      siValueType.SetDefaultValue("5");
      enumNameRef = builder.AddStringRef(null, "SoEInitCmdTransistionIP", "IP");
      enumType.AddEnum("SoETransitionIP", siValueType, enumNameRef);
    }
    #endregion

    #region Build Helpers SDO
    /// <summary>
    /// Builds the SDO struct in a fixed sequence: index, subindex, value, size, abort-if-error,
    /// jump-to-line, line, transition and complete access. When bWithDependOnSlot is true, it
    /// appends two bool slot components, for a total of nine or eleven components.
    /// </summary>
    private void CreateSdoStructs(IBuilder3 builder, bool bWithDependOnSlot)
    {
      string typePrefix;
      // The struct is registered under the shared SDO struct constant.
      IBuilderStructType sdoStruct = builder.AddStructType(ETCConstants.CAN_STRUCT_SDO);
      //index structure component
      typePrefix = PREFIX_STD_UINT;
      // Index is std uint and subindex is std usint. Each gets its own string reference built from
      // its constant, in the same pattern as the IDN struct.
      IBuilderStringRef componentDescRef = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_INDEX, ETCConstants.CAN_PARAMETER_SDO_INDEX);
      sdoStruct.AddComponent(ETCConstants.CAN_PARAMETER_SDO_INDEX, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      //subindex structure component
      typePrefix = PREFIX_STD_USINT;
      componentDescRef = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_SUBINDEX, ETCConstants.CAN_PARAMETER_SDO_SUBINDEX);
      sdoStruct.AddComponent(ETCConstants.CAN_PARAMETER_SDO_SUBINDEX, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      //value structure component
      typePrefix = PREFIX_STD_UDINT;
      componentDescRef = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_VALUE, ETCConstants.CAN_PARAMETER_SDO_VALUE);
      sdoStruct.AddComponent(ETCConstants.CAN_PARAMETER_SDO_VALUE, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      //size structure component
      typePrefix = PREFIX_STD_UINT;
      componentDescRef = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_SIZE, ETCConstants.CAN_PARAMETER_SDO_SIZE);
      sdoStruct.AddComponent(ETCConstants.CAN_PARAMETER_SDO_SIZE, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      //abort if error structure components
      typePrefix = PREFIX_STD_BOOL;
      componentDescRef = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR, ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR);
      sdoStruct.AddComponent(ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      // jump to error line structure components
      typePrefix = PREFIX_STD_BOOL;
      componentDescRef = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE, ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE);
      sdoStruct.AddComponent(ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      // error line structure components
      typePrefix = PREFIX_STD_UINT;
      componentDescRef = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_LINE, ETCConstants.CAN_PARAMETER_SDO_LINE);
      sdoStruct.AddComponent(ETCConstants.CAN_PARAMETER_SDO_LINE, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      //transition structure component with integrated enum
      typePrefix = "localTypes:CoEInitCmdTransistion";
      // The transition component refers by name to the CoEInitCmdTransistion enum added just
      // below. Its byte value type defaults to "0", which matches the PS member, and no
      // SetDescription call follows.
      IBuilderValueType byteValueType = builder.CreateValueType(PREFIX_STD_BYTE);
      byteValueType.SetDefaultValue("0");
      componentDescRef = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_TRANSITION, ETCConstants.CAN_PARAMETER_SDO_TRANSITION);
      sdoStruct.AddComponent(ETCConstants.CAN_PARAMETER_SDO_TRANSITION, typePrefix, byteValueType, componentDescRef);

      IBuilderValueType siValueType;
      IBuilderEnumType enumType;
      IBuilderStringRef enumNameRef;
      siValueType = builder.CreateValueType("std:byte");
      // The enum is added between the transition and complete-access components. Only the
      // AddComponent calls on the struct decide the component sequence.
      enumType = builder.AddEnumType("CoEInitCmdTransistion", "std:byte");
      // Member values run PS 0, SO 1, SP 2, OP 3 and OS 4. Each value is set on a fresh byte value
      // type created just before it.
      siValueType.SetDefaultValue("0");
      enumNameRef = builder.AddStringRef(null, "CoEInitCmdTransistionPS", "PS");
      enumType.AddEnum("CoETransitionPS", siValueType, enumNameRef);
      siValueType = builder.CreateValueType("std:byte");
      siValueType.SetDefaultValue("1");
      enumNameRef = builder.AddStringRef(null, "CoEInitCmdTransistionSO", "SO");
      enumType.AddEnum("CoETransitionSO", siValueType, enumNameRef);
      siValueType = builder.CreateValueType("std:byte");
      siValueType.SetDefaultValue("2");
      enumNameRef = builder.AddStringRef(null, "CoEInitCmdTransistionSP", "SP");
      enumType.AddEnum("CoETransitionSP", siValueType, enumNameRef);
      siValueType = builder.CreateValueType("std:byte");
      siValueType.SetDefaultValue("3");
      enumNameRef = builder.AddStringRef(null, "CoEInitCmdTransistionOP", "OP");
      enumType.AddEnum("CoETransitionOP", siValueType, enumNameRef);
      siValueType = builder.CreateValueType("std:byte");
      siValueType.SetDefaultValue("4");
      enumNameRef = builder.AddStringRef(null, "CoEInitCmdTransistionOS", "OS");
      // OS, value 4, is the last CoE member. There is no IP entry, unlike the IDN enum.
      enumType.AddEnum("CoETransitionOS", siValueType, enumNameRef);

      //complete access structure component
      typePrefix = PREFIX_STD_BOOL;
      // Complete access is a plain bool component with a description. When the flag is false, it
      // is the struct's last component.
      componentDescRef = builder.AddStringRef(null, ETCConstants.CAN_PARAMETER_SDO_COMPLETE, ETCConstants.CAN_PARAMETER_SDO_COMPLETE);
      sdoStruct.AddComponent(ETCConstants.CAN_PARAMETER_SDO_COMPLETE, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

      // With bWithDependOnSlot set, the struct gains the PDO depend-on-slot and
      // depend-on-slot-group components. With it cleared, neither component nor its string
      // reference is added to the builder.
      if (bWithDependOnSlot)
      {
        typePrefix = PREFIX_STD_BOOL;
        componentDescRef = builder.AddStringRef(null, ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT, ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT);
        sdoStruct.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOT, typePrefix, null, componentDescRef).SetDescription(componentDescRef);

        // The group component reuses typePrefix from the line above, so it is also std bool.
        componentDescRef = builder.AddStringRef(null, ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP, ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP);
        sdoStruct.AddComponent(ETCConstants.ETC_PARAMETER_PDO_DEPENDONSLOTGROUP, typePrefix, null, componentDescRef).SetDescription(componentDescRef);
      }
    }
    #endregion
  }
}
