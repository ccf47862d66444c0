/*
 * Stores four per-user boolean options (M4 interface file, C stub file, library types export,
 * original type names) under a fixed sub key of the user option root. Each get or set resolves the
 * key anew, and reads fall back to a per-option default when no boolean value is stored.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Utilities;

namespace PELTELOR.ElreVia.BuildCommands
{
  static class UserOptions
  {
    private static readonly string GENERATE_M4_INTERFACE_FILE = "GenerateM4";
    private static readonly string GENERATE_C_STUB_FILE = "GenerateC";
    private static readonly string EXPORT_LIB_TYPES = "ExportLibTypes";
    private static readonly string USE_ORIGINAL_TYPE_NAMES = "UseOriginalTypeNames";

    private static readonly string SUB_KEY = "{9882929D-F516-41E4-B87F-1454E2009B8D}";

    private static IOptionKey OptionKey {
      // Resolved on every access rather than kept in a field, so each read or write goes through
      // CreateSubKey again.
      get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
    }

    private static bool GetBoolOption(string stSubKey, bool bDefaultValueIfNotPresent)
    {
      // The type check means a value stored under the name with a non-bool type counts as absent,
      // and the default is returned instead of failing the cast.
      if (OptionKey.HasValue(stSubKey, typeof(bool)))
        return (bool)OptionKey[stSubKey];

      return bDefaultValueIfNotPresent;
    }

    /// <summary>
    /// Only this option defaults to true, so a user with nothing stored gets M4 generation on and
    /// the other three off.
    /// </summary>
    internal static bool GenerateM4InterfaceFile { get { return GetBoolOption(GENERATE_M4_INTERFACE_FILE, true); } }
    internal static void SetGenerateM4InterfaceFile(bool bGenerateM4InterfaceFile)
    {
      OptionKey[GENERATE_M4_INTERFACE_FILE] = bGenerateM4InterfaceFile;
    }

    internal static bool GenerateCStubFile { get { return GetBoolOption(GENERATE_C_STUB_FILE, false); } }
    internal static void SetGenerateCStubFile(bool bGenerateCStubFile)
    {
      OptionKey[GENERATE_C_STUB_FILE] = bGenerateCStubFile;
    }

    internal static bool ExportLibTypes { get { return GetBoolOption(EXPORT_LIB_TYPES, false); } }
    internal static void SetExportLibTypes(bool bExportLibTypes)
    {
      OptionKey[EXPORT_LIB_TYPES] = bExportLibTypes;
    }

    internal static bool UseOriginalTypeNames { get { return GetBoolOption(USE_ORIGINAL_TYPE_NAMES, false); } }
    internal static void SetUseOriginalTypeNames(bool bUseOriginalTypeNames)
    {
      OptionKey[USE_ORIGINAL_TYPE_NAMES] = bUseOriginalTypeNames;
    }
  }
}
