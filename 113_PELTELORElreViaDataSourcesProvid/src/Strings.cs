// The texts of the symbolic provider (Strings.resx beside it), read as its files name them; no part holds
// their designer, so the texts are ours.
using System;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
   /// <summary>
   /// Each property reads the text whose key equals its own name from the Strings resources of this
   /// assembly, in Culture; ResourceManager.GetString returns null when the key is absent and
   /// throws MissingManifestResourceException when no neutral resources exist under the base name.
   /// </summary>
   internal static class Strings
   {
      /// <summary>
      /// Null until ResourceManager is first read; from then on it holds the one manager that every
      /// property of this class shares.
      /// </summary>
      private static ResourceManager s_resourceManager;

      /// <summary>
      /// The ?? assignment builds the manager on first use and returns the stored one afterwards;
      /// the base name must match the name the Strings resources are embedded under, or every
      /// lookup fails.
      /// </summary>
      internal static ResourceManager ResourceManager => s_resourceManager ?? (s_resourceManager = new ResourceManager("PELTELOR.ElreVia.DataSourcesProviderSymbolic.Strings", typeof(Strings).Assembly));

      /// <summary>
      /// Left null, lookups use the calling thread's current UI culture and fall back to the
      /// neutral texts; setting it changes the language of every text this class returns.
      /// </summary>
      internal static CultureInfo Culture { get; set; }

      /// <summary>
      /// The properties keep no copy of their text; each read goes through the shared manager
      /// again.
      /// </summary>
      internal static string AlarmTrend_Access_Warning => ResourceManager.GetString("AlarmTrend_Access_Warning", Culture);

      internal static string ByIniContent => ResourceManager.GetString("ByIniContent", Culture);

      internal static string ErrorCodes_Comm_Fatal => ResourceManager.GetString("ErrorCodes_Comm_Fatal", Culture);

      internal static string ErrorCodes_Duplicate_PLC_Name => ResourceManager.GetString("ErrorCodes_Duplicate_PLC_Name", Culture);

      internal static string ErrorCodes_Loading_Symbols_Failed => ResourceManager.GetString("ErrorCodes_Loading_Symbols_Failed", Culture);

      internal static string ErrorCodes_No_Access_Rights => ResourceManager.GetString("ErrorCodes_No_Access_Rights", Culture);

      internal static string ErrorCodes_No_Configuration => ResourceManager.GetString("ErrorCodes_No_Configuration", Culture);

      internal static string ErrorCodes_No_Project => ResourceManager.GetString("ErrorCodes_No_Project", Culture);

      internal static string ErrorCodes_PLC_Login_Failed => ResourceManager.GetString("ErrorCodes_PLC_Login_Failed", Culture);

      internal static string ErrorCodes_PLC_Not_Connected => ResourceManager.GetString("ErrorCodes_PLC_Not_Connected", Culture);

      internal static string ErrorCodes_Parameter => ResourceManager.GetString("ErrorCodes_Parameter", Culture);

      internal static string ErrorCodes_Protocol_Mismatch => ResourceManager.GetString("ErrorCodes_Protocol_Mismatch", Culture);

      internal static string ErrorCodes_ProxyObjectCreationFailed => ResourceManager.GetString("ErrorCodes_ProxyObjectCreationFailed", Culture);

      internal static string ErrorCodes_ProxyUnknownCommand => ResourceManager.GetString("ErrorCodes_ProxyUnknownCommand", Culture);

      internal static string ErrorCodes_Targetid_Mismatch => ResourceManager.GetString("ErrorCodes_Targetid_Mismatch", Culture);

      internal static string ErrorCodes_User_Access_Denied => ResourceManager.GetString("ErrorCodes_User_Access_Denied", Culture);

      internal static string ErrorMissingCommAddress => ResourceManager.GetString("ErrorMissingCommAddress", Culture);

      internal static string ErrorMissingGatewayAddress => ResourceManager.GetString("ErrorMissingGatewayAddress", Culture);

      internal static string ErrorMissingSymbolConfig => ResourceManager.GetString("ErrorMissingSymbolConfig", Culture);

      internal static string ErrorPLCSectionNotAllowedInIniContent => ResourceManager.GetString("ErrorPLCSectionNotAllowedInIniContent", Culture);

      internal static string ErrorServerSectionNotAllowedInIniContent => ResourceManager.GetString("ErrorServerSectionNotAllowedInIniContent", Culture);

      internal static string ErrorSymbolFileNotConfigured => ResourceManager.GetString("ErrorSymbolFileNotConfigured", Culture);

      internal static string ErrorSymbolFileNotFound => ResourceManager.GetString("ErrorSymbolFileNotFound", Culture);

      internal static string IecVarAccessBrowsingErrorPattern => ResourceManager.GetString("IecVarAccessBrowsingErrorPattern", Culture);

      internal static string InvalidBlocksize => ResourceManager.GetString("InvalidBlocksize", Culture);

      internal static string InvalidTCPPort => ResourceManager.GetString("InvalidTCPPort", Culture);

      internal static string InvalidTargetId => ResourceManager.GetString("InvalidTargetId", Culture);

      internal static string PrefixInvalidConfiguration => ResourceManager.GetString("PrefixInvalidConfiguration", Culture);

      internal static string Project_AppNotFound => ResourceManager.GetString("Project_AppNotFound", Culture);

      internal static string Project_CouldNotOpen => ResourceManager.GetString("Project_CouldNotOpen", Culture);

      internal static string Project_DeviceNotFound => ResourceManager.GetString("Project_DeviceNotFound", Culture);

      internal static string Project_NotFound => ResourceManager.GetString("Project_NotFound", Culture);

      internal static string SymbolConfigGenerateXML_Failed => ResourceManager.GetString("SymbolConfigGenerateXML_Failed", Culture);

      internal static string SymbolFile_ProjectInfoAttrNotFound => ResourceManager.GetString("SymbolFile_ProjectInfoAttrNotFound", Culture);

      internal static string SymbolFile_SectionNotFound => ResourceManager.GetString("SymbolFile_SectionNotFound", Culture);

      internal static string VariableInformationFromCommunication => ResourceManager.GetString("VariableInformationFromCommunication", Culture);

      internal static string VariableInformationFromSymbolFile => ResourceManager.GetString("VariableInformationFromSymbolFile", Culture);

      internal static string ViaGateway => ResourceManager.GetString("ViaGateway", Culture);
   }

   /// <summary>The names a customized installation may give the driver and the controllers (section DataSourcesProviderSymbolic).</summary>
   internal static class OEMCustomizable
   {
      /// <summary>
      /// Returns the customization value of section DataSourcesProviderSymbolic under stKey as
      /// text, else stDefault; for example, with no customization or no V2PLCName key, V2PLCName
      /// yields "V2 controller".
      /// </summary>
      private static string Value(string stKey, string stDefault)
      {
         // The engine may report no customization at all, so null is checked before HasValue is
         // called.
         PELTELOR.ElreVia.Core.IOEMCustomization customization = APEnvironment.Engine.OEMCustomization;
         // Convert.ToString turns a stored null into an empty string, so a key that is present
         // with a null value gives an empty name rather than the default.
         return customization != null && customization.HasValue("DataSourcesProviderSymbolic", stKey) ? Convert.ToString(customization.GetValue("DataSourcesProviderSymbolic", stKey)) : stDefault;
      }

      /// <summary>
      /// Not cached: every read asks the customization again.
      /// </summary>
      internal static string DriverName => Value("DriverName", "Symbolic");

      internal static string V2PLCName => Value("V2PLCName", "V2 controller");

      /// <summary>
      /// V2PLCName and V3PLCName fall back independently, so a customization may rename one kind of
      /// controller and keep the default name for the other.
      /// </summary>
      internal static string V3PLCName => Value("V3PLCName", "V3 controller");
   }
}
