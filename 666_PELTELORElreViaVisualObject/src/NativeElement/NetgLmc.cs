/*
 * Names used when generating code that registers type descriptions: the VisuElems namespace, a
 * global manager instance and its two registration methods, fully qualified descriptor types, two
 * root array names, and the member names written into descriptors.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
    static class NetgLmc
    {
        /// <summary>
        /// Written without the trailing dot, unlike the qualified type names below, which spell out
        /// the prefix in full.
        /// </summary>
        internal const String VisuElemsNamespace = "VisuElems";  

        internal const String InstTypeInformationManager = "g_typeInformationManager";
        internal const String InstTypeInformationManagerRegisterTypesMethod = "RegisterTypes";
        internal const String InstTypeInformationManagerRegisterVariableAddressToTypeDescMappingMethod = "RegisterVariableAddressToTypeDescMapping";
        
        internal const String ITypeDesc = "VisuElems.IVisuTypeDesc";
        internal const String VariableAddressToTypeDesc = "VisuElems.VariableAddressToTypeDesc";
        internal const String TypeDesc = "VisuElems.VisuTypeDesc";
        internal const String TypeDescBit = "VisuElems.VisuTypeDescBit";
        internal const String TypeDescEnum = "VisuElems.VisuTypeDescEnum";
        internal const String TypeDescSubrange = "VisuElems.VisuTypeDescSubrange";
        internal const String TypeDescStruct = "VisuElems.VisuTypeDescStruct";
        internal const String TypeDescArray = "VisuElems.VisuTypeDescArray";
        internal const String EnumValues = "VisuElems.VisuElemBase.IecVarAccess_Interfaces.EnumValues";
        internal const String TypeDescNode = "VisuElems.VisuVariableDesc";

        internal const String UserDefTypesRootArray = "userDefTypesRootArr";
        internal const String VariableAddressToTypeDescRootArray = "variableAddressToTypeDescRootArr";

        /// <summary>
        /// General descriptor members. The groups after them belong to particular descriptor kinds:
        /// struct components, array base type and dimensions, bit offset, enum values, subrange
        /// borders and address mappings.
        /// </summary>
        internal const String Member_TypeClass = "_typeClass";
        internal const String Member_Size = "_dwSize";
        internal const String Member_TypeDesc = "_ITypeDesc";
        internal const String Member_Address = "_pAddress";

        internal const String Member_iComponents = "_iComponents";
        internal const String Member_Components = "_Components";

        internal const String Member_BaseTypeDesc = "_IBaseTypeDesc";
        internal const String Member_Dimensions = "_iDimensions";
        internal const String Member_Dimension = "_Dimension";
        /// <summary>
        /// MinRange and MaxRange have no underscore prefix, unlike most member names here, so they
        /// must be written exactly as given.
        /// </summary>
        internal const String Member_MinRange = "MinRange";
        internal const String Member_MaxRange = "MaxRange";
        internal const String Member_BitOffset = "_byBitOffset";

        internal const String Member_EnumValuesValueName = "pValueName";
        internal const String Member_EnumValuesValue = "value";
        internal const String Member_EnumValuesCount = "_iEnumValues";
        internal const String Member_EnumValues = "_enumValues";

        internal const String Member_SubrangeLowerBorder = "_liLowerBorder";
        internal const String Member_SubrangeUpperBorder = "_liUpperBorder";

        internal const String Member_VariableAddresses = "pVariableAddresses";
        internal const String Member_ItfTypeDesc = "itfTypeDesc";
        internal const String Member_NumVariableAddresses = "uiNumVariableAddresses";

        internal static class CallSlots
        {
            /// <summary>
            /// A fixed call slot number for the user-defined types program; every place that uses
            /// this slot depends on this single value.
            /// </summary>
            internal const int UserDefTypesProgram = 56000;
        }
    }
}
