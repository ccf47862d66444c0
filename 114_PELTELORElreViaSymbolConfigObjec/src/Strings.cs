/*
 * Exposes each localized text as a static string property that reads the resource of the same name
 * through one lazily created ResourceManager, using the settable Culture for every lookup. Nothing
 * is cached at this level: each property read performs a new lookup, so a change to Culture takes
 * effect on the next read of any property.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// The texts of the symbol configuration (Strings.resx).
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager s_resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first access and kept for all later reads. The base name must match
                // the embedded Strings resources of this assembly; if it does not, lookups throw
                // MissingManifestResourceException instead of returning text.
                if (s_resourceMan == null)
                    s_resourceMan = new ResourceManager("PELTELOR.ElreVia.SymbolConfigObject.Strings", typeof(Strings).Assembly);
                return s_resourceMan;
            }
        }

        /// <summary>
        /// Null unless set, in which case GetString falls back to the current thread's UI culture;
        /// setting it affects every property below and every caller reading this class.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each key must equal the resource name exactly, because these lookups are case-sensitive.
        /// An unknown key makes GetString return null, so a mistyped or renamed key shows up as a
        /// null text rather than as an exception.
        /// </summary>
        internal static string Attribute_Monitoring_Description => ResourceManager.GetString("Attribute_Monitoring_Description", Culture);
        internal static string Attribute_Namespace_Description => ResourceManager.GetString("Attribute_Namespace_Description", Culture);
        internal static string Attribute_SymbolCompatibility_Description => ResourceManager.GetString("Attribute_SymbolCompatibility_Description", Culture);
        internal static string Attribute_Symbol_Description => ResourceManager.GetString("Attribute_Symbol_Description", Culture);
        internal static string BothAttributesSymbolAndSymbolDefined => ResourceManager.GetString("BothAttributesSymbolAndSymbolDefined", Culture);
        internal static string CompatibilityOutputLayoutCalculatorDescription => ResourceManager.GetString("CompatibilityOutputLayoutCalculatorDescription", Culture);
        internal static string CompatibilityOutputLayoutCalculatorName => ResourceManager.GetString("CompatibilityOutputLayoutCalculatorName", Culture);
        internal static string DirectIoAccessAllAreasEmpty => ResourceManager.GetString("DirectIoAccessAllAreasEmpty", Culture);
        internal static string DirectIoAccessDisabledChildApplication => ResourceManager.GetString("DirectIoAccessDisabledChildApplication", Culture);
        internal static string DirectIoAccessDisabledOldCompilerVersion => ResourceManager.GetString("DirectIoAccessDisabledOldCompilerVersion", Culture);
        internal static string DirectIoAccessIsEnabled => ResourceManager.GetString("DirectIoAccessIsEnabled", Culture);
        internal static string OptimizedOutputLayoutCalculatorConditionX0X1 => ResourceManager.GetString("OptimizedOutputLayoutCalculatorConditionX0X1", Culture);
        internal static string OptimizedOutputLayoutCalculatorDescriptionX0 => ResourceManager.GetString("OptimizedOutputLayoutCalculatorDescriptionX0", Culture);
        internal static string OptimizedOutputLayoutCalculatorName => ResourceManager.GetString("OptimizedOutputLayoutCalculatorName", Culture);
        internal static string SymbolConfigCategory_Text => ResourceManager.GetString("SymbolConfigCategory_Text", Culture);
        internal static string SymbolConfigObjectRequiredLibraryConsumer => ResourceManager.GetString("SymbolConfigObjectRequiredLibraryConsumer", Culture);
        internal static string SymbolConfigPositionLineX0 => ResourceManager.GetString("SymbolConfigPositionLineX0", Culture);
        internal static string SymbolConfigPositionLineX0ColumnX1 => ResourceManager.GetString("SymbolConfigPositionLineX0ColumnX1", Culture);
        internal static string SymbolConfigPositionUnavailableSignature => ResourceManager.GetString("SymbolConfigPositionUnavailableSignature", Culture);
        internal static string SymbolConfigPositionUnavailableVariable => ResourceManager.GetString("SymbolConfigPositionUnavailableVariable", Culture);
        internal static string SymbolConfigStat_Info_CountSymbols => ResourceManager.GetString("SymbolConfigStat_Info_CountSymbols", Culture);
        internal static string SymbolConfigStat_Info_CountTypes => ResourceManager.GetString("SymbolConfigStat_Info_CountTypes", Culture);
        internal static string SymbolConfigStat_Info_CountTypesMembers => ResourceManager.GetString("SymbolConfigStat_Info_CountTypesMembers", Culture);
        internal static string SymbolConfigStat_Info_CountTypesTypes => ResourceManager.GetString("SymbolConfigStat_Info_CountTypesTypes", Culture);
        internal static string SymbolConfigStat_Info_CountVars => ResourceManager.GetString("SymbolConfigStat_Info_CountVars", Culture);
        internal static string SymbolConfigStat_Info_CountVarsExecute => ResourceManager.GetString("SymbolConfigStat_Info_CountVarsExecute", Culture);
        internal static string SymbolConfigStat_Info_CountVarsRead => ResourceManager.GetString("SymbolConfigStat_Info_CountVarsRead", Culture);
        internal static string SymbolConfigStat_Info_CountVarsTotal => ResourceManager.GetString("SymbolConfigStat_Info_CountVarsTotal", Culture);
        internal static string SymbolConfigStat_Info_CountVarsWrite => ResourceManager.GetString("SymbolConfigStat_Info_CountVarsWrite", Culture);
        internal static string SymbolConfigStat_Info_GeneratedXmlFile => ResourceManager.GetString("SymbolConfigStat_Info_GeneratedXmlFile", Culture);
        internal static string SymbolConfig_Command_Update_Description => ResourceManager.GetString("SymbolConfig_Command_Update_Description", Culture);
        internal static string SymbolConfig_Command_Update_Name => ResourceManager.GetString("SymbolConfig_Command_Update_Name", Culture);
        internal static string SymbolConfig_Error_NonCallableSignatureExported => ResourceManager.GetString("SymbolConfig_Error_NonCallableSignatureExported", Culture);
        internal static string SymbolConfig_Error_PropertyNotSupported => ResourceManager.GetString("SymbolConfig_Error_PropertyNotSupported", Culture);
        internal static string SymbolConfig_Error_SymbolConfigWriteProtected => ResourceManager.GetString("SymbolConfig_Error_SymbolConfigWriteProtected", Culture);
        /// <summary>
        /// The stored text is returned as it is; nothing in this class substitutes values into it,
        /// whatever ending the property name has.
        /// </summary>
        internal static string SymbolConfig_ObjectX0_RemoveLibraryX1 => ResourceManager.GetString("SymbolConfig_ObjectX0_RemoveLibraryX1", Culture);
        internal static string SymbolConfig_ObjectX0_UpdateLibraryX1 => ResourceManager.GetString("SymbolConfig_ObjectX0_UpdateLibraryX1", Culture);
        internal static string SymbolConfig_Object_Name => ResourceManager.GetString("SymbolConfig_Object_Name", Culture);
        internal static string SymbolConfig_Warning_AttributeSymbolInvalidValue => ResourceManager.GetString("SymbolConfig_Warning_AttributeSymbolInvalidValue", Culture);
        internal static string SymbolConfig_Warning_DevAppGenerateAsSeparateApp => ResourceManager.GetString("SymbolConfig_Warning_DevAppGenerateAsSeparateApp", Culture);
        internal static string SymbolConfig_Warning_InvalidTargetSetting => ResourceManager.GetString("SymbolConfig_Warning_InvalidTargetSetting", Culture);
        internal static string SymbolConfig_Warning_MeaninglessNamespaceAttribute => ResourceManager.GetString("SymbolConfig_Warning_MeaninglessNamespaceAttribute", Culture);
        internal static string SymbolConfig_Warning_MonitoringTypeVariableIsReadonlyX0X1 => ResourceManager.GetString("SymbolConfig_Warning_MonitoringTypeVariableIsReadonlyX0X1", Culture);
        internal static string SymbolConfig_Warning_NamespaceOnVarNotDefinedBeforeX0 => ResourceManager.GetString("SymbolConfig_Warning_NamespaceOnVarNotDefinedBeforeX0", Culture);
        internal static string SymbolConfig_Warning_NamespaceWithoutValueDefined => ResourceManager.GetString("SymbolConfig_Warning_NamespaceWithoutValueDefined", Culture);
        internal static string SymbolConfig_Warning_NamespaceX0HasInvalidComponentsX1 => ResourceManager.GetString("SymbolConfig_Warning_NamespaceX0HasInvalidComponentsX1", Culture);
        internal static string SymbolConfig_Warning_RightsHigherThanMaximum => ResourceManager.GetString("SymbolConfig_Warning_RightsHigherThanMaximum", Culture);
        internal static string SymbolConfig_Warning_SignatureNotAvailable => ResourceManager.GetString("SymbolConfig_Warning_SignatureNotAvailable", Culture);
        internal static string SymbolConfig_Warning_UnknownAttributeValue => ResourceManager.GetString("SymbolConfig_Warning_UnknownAttributeValue", Culture);
        internal static string SymbolConfig_Warning_UnsupportedEnumBaseType => ResourceManager.GetString("SymbolConfig_Warning_UnsupportedEnumBaseType", Culture);
        internal static string SymbolConfig_Warning_VariableNotAvailable => ResourceManager.GetString("SymbolConfig_Warning_VariableNotAvailable", Culture);
        /// <summary>
        /// The order of these properties has no effect on lookup, because ResourceManager finds
        /// each text by its name alone.
        /// </summary>
        internal static string UnknownOutputLayoutCalculatorX0 => ResourceManager.GetString("UnknownOutputLayoutCalculatorX0", Culture);
    }
}
