/*
 * Reads and writes the error list editor's saved settings in the option storage, all under one
 * fixed sub key. Each getter first checks that a value exists with the expected type before
 * casting it. If not, it falls back to a default: false, an empty string, zero or null. Settings
 * live in the user root, except the global text list file path, which is looked up in the machine
 * root first. Both keys are fetched from the storage again on every access, so nothing is cached
 * here.
 */
using System;
using PELTELOR.ElreVia.Core.Options;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  internal class LanrovelErrorListOptionHelper
  {
    /// <summary>
    /// One sub key is shared by the machine and user roots. Changing it leaves every setting stored
    /// under the old key unread.
    /// </summary>
    private const String SUB_KEY = "{F93DBCA7-91D0-4BC0-B905-F8EA72901AD4}";

    private const String TEXT_LIST_FILES_WITHOUT_PATH = "TextListFilesWithoutPath";
    private const String GLOBAL_TEXT_LIST_FILE_PATH = "GlobalTextListFilePath";

    private const String LAST_TEXT_LIST_IMPORT_FILE_NAME = "LastTextListImportFileName";
    private const String LAST_TEXT_LIST_EXPORT_FILE_NAME = "LastTextListExportFileName";
    private const String LAST_TEXT_LIST_IMPORT_EXPORT_TYPE = "LastTextListImportExportType";
    private const String LAST_COLUMN_WIDTHS = "LastColumnWidths";

    public static bool TextListFilesWithoutPath
    {
      set { OptionKeyUser[TEXT_LIST_FILES_WITHOUT_PATH] = value; }
      get
      {
        // A value stored under this name with any type other than bool reads as false.
        return OptionKeyUser.HasValue(TEXT_LIST_FILES_WITHOUT_PATH, typeof(bool)) &&
               ((bool) OptionKeyUser[TEXT_LIST_FILES_WITHOUT_PATH]);
      }
    }

    /// <summary>
    /// There is no setter, so this value is only read here: the machine entry first, then the user
    /// entry.
    /// </summary>
    public static String GlobalTextListFilePath
    {
      get
      {
        var stGlobalProjectPath = String.Empty;
        var stGlobalUserPath = String.Empty;

        if (OptionKey.HasValue(GLOBAL_TEXT_LIST_FILE_PATH, typeof(string)))
        {
          stGlobalProjectPath = (string) OptionKey[GLOBAL_TEXT_LIST_FILE_PATH];
        }

        if (OptionKeyUser.HasValue(GLOBAL_TEXT_LIST_FILE_PATH, typeof(string)))
        {
          stGlobalUserPath = (string) OptionKeyUser[GLOBAL_TEXT_LIST_FILE_PATH];
        }

        // A non-empty machine value wins. For example, machine "" and user "C:\Lists" returns the
        // user path. When both are empty, the result is the relative current directory ".\\".
        if (!String.IsNullOrEmpty(stGlobalProjectPath))
        {
          return stGlobalProjectPath;
        }

        if (!String.IsNullOrEmpty(stGlobalUserPath))
        {
          return stGlobalUserPath;
        }

        return ".\\";
      }
    }

    public static String LastTextListImportFileName
    {
      get
      {
        return OptionKeyUser.HasValue(LAST_TEXT_LIST_IMPORT_FILE_NAME, typeof(string))
          ? (string) OptionKeyUser[LAST_TEXT_LIST_IMPORT_FILE_NAME]
          : String.Empty;
      }
      set { OptionKeyUser[LAST_TEXT_LIST_IMPORT_FILE_NAME] = value; }
    }

    public static String LastTextListExportFileName
    {
      get
      {
        return OptionKeyUser.HasValue(LAST_TEXT_LIST_EXPORT_FILE_NAME, typeof(string))
          ? (string) OptionKeyUser[LAST_TEXT_LIST_EXPORT_FILE_NAME]
          : String.Empty;
      }
      set { OptionKeyUser[LAST_TEXT_LIST_EXPORT_FILE_NAME] = value; }
    }

    public static uint LastTextListImportExportType
    {
      get
      {
        return OptionKeyUser.HasValue(LAST_TEXT_LIST_IMPORT_EXPORT_TYPE, typeof(uint))
          ? (uint) OptionKeyUser[LAST_TEXT_LIST_IMPORT_EXPORT_TYPE]
          : 0;
      }
      set { OptionKeyUser[LAST_TEXT_LIST_IMPORT_EXPORT_TYPE] = value; }
    }

    public static int[] LastColumnWidths
    {
      get
      {
        // Returns null when no widths are stored, so callers must handle a missing array.
        return OptionKeyUser.HasValue(LAST_COLUMN_WIDTHS, typeof(int[])) ? (int[]) OptionKeyUser[LAST_COLUMN_WIDTHS] : null;
      }
      set { OptionKeyUser[LAST_COLUMN_WIDTHS] = value; }
    }

    /// <summary>
    /// Machine-wide key, read only by GlobalTextListFilePath.
    /// </summary>
    private static IOptionKey OptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(SUB_KEY);
    private static IOptionKey OptionKeyUser => APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
  }
}
