using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using Lanrovel.EASYPCDiagnostics.Properties;
using Microsoft.Win32;

namespace Lanrovel.EASYPCDiagnostics.HelperClasses
{
    /// <summary>
    /// The kinds of entries in the EASY PC Diagnostics log file.
    /// </summary>
    public enum EasyPCDiagnosticsLogType
    {
        Information,
        Error
    }

    /// <summary>
    /// The state of the data collection that the main form starts.
    /// </summary>
    public enum OperationStatus
    {
        NotStarted,
        InProgress,
        Completed
    }

    /// <summary>
    /// Registry, number and folder helpers that the sections share.
    /// </summary>
    public static class EasyPCDiagnosticUtility
    {
        private const string TestFolderName = "EasyPCDiagnosticsAccessTest";
        private const string TestFileName = "AccessTest.txt";

        /// <summary>
        /// The working folder of the tool under the system temporary folder; it is created when missing.
        /// </summary>
        public static DirectoryInfo EasyPCDiagnosticTempFolder
        {
            get
            {
                var folder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "EASYPCDiagnostics"));
                if (!folder.Exists)
                {
                    folder.Create();
                }

                return folder;
            }
        }

        /// <summary>
        /// Deletes every file and subfolder of the folder, leaving the folder itself.
        /// </summary>
        public static void ClearFolder(DirectoryInfo folder)
        {
            if (!folder.Exists)
            {
                return;
            }

            foreach (FileInfo file in folder.GetFiles())
            {
                file.Delete();
            }

            foreach (DirectoryInfo subFolder in folder.GetDirectories())
            {
                subFolder.Delete(true);
            }
        }

        /// <summary>
        /// Pads a date or time part to two digits, e.g. 5 gives "05"; null gives an empty string.
        /// </summary>
        public static string FormatNumber(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            return text.PadLeft(2, '0');
        }

        /// <summary>
        /// Shows a byte count with a binary prefix, e.g. 4294967296 gives "4 G"; the caller appends the unit.
        /// </summary>
        public static string FormatNumberEnvironment(float value)
        {
            string[] prefixes = { " ", " K", " M", " G", " T", " P" };
            int index = 0;
            while (value >= 1024.0f && index < prefixes.Length - 1)
            {
                value /= 1024.0f;
                index++;
            }

            return Math.Round(value, 2).ToString(CultureInfo.InvariantCulture) + prefixes[index];
        }

        /// <summary>
        /// Creates, writes, reads and deletes a test file in a new subfolder of path and reports the
        /// first step that fails, or the OK text.
        /// </summary>
        public static string GetDirectoryAccessTestReport(string path)
        {
            string testFolder = Path.Combine(path, TestFolderName + Guid.NewGuid().ToString("N"));
            try
            {
                Directory.CreateDirectory(testFolder);
            }
            catch (Exception)
            {
                return Resources.DirectoryCreationFail;
            }

            string testFile = Path.Combine(testFolder, TestFileName);
            try
            {
                File.WriteAllText(testFile, TestFileName);
            }
            catch (Exception)
            {
                return Resources.FileCreationFail;
            }

            try
            {
                File.ReadAllText(testFile);
            }
            catch (Exception)
            {
                return Resources.FileReadFail;
            }

            try
            {
                File.Delete(testFile);
            }
            catch (Exception)
            {
                return Resources.FileDeletionFail;
            }

            try
            {
                Directory.Delete(testFolder);
            }
            catch (Exception)
            {
                return Resources.DirectoryDeletionFail;
            }

            return Resources.DirectoryAccessOK;
        }

        /// <summary>
        /// Reads the screen resolution in dots per inch and returns the scaling in percent of 96 dpi.
        /// </summary>
        public static int ReadDpiSettings(ref float dpiX, ref float dpiY)
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                dpiX = graphics.DpiX;
                dpiY = graphics.DpiY;
            }

            return Convert.ToInt32(dpiX * 100.0f / 96.0f);
        }

        /// <summary>
        /// Reads every value of the key and its subkeys into the dictionary, under the full name of
        /// each value, e.g. "HKEY_LOCAL_MACHINE\Software\Lanrovel\Licenses\LicenseNumber".
        /// </summary>
        public static void Read(RegistryKey key, Dictionary<string, string> values)
        {
            if (key == null)
            {
                return;
            }

            foreach (string valueName in key.GetValueNames())
            {
                values[key.Name + @"\" + valueName] = ReadRegistryKeyValues(key, valueName);
            }

            foreach (string subKeyName in key.GetSubKeyNames())
            {
                using (RegistryKey subKey = key.OpenSubKey(subKeyName))
                {
                    Read(subKey, values);
                }
            }
        }

        /// <summary>
        /// Reads the values of the key itself (no subkeys) into the dictionary by value name; a null key
        /// leaves the dictionary empty.
        /// </summary>
        public static void ReadRegistry(RegistryKey key, Dictionary<string, string> values)
        {
            if (key == null)
            {
                return;
            }

            foreach (string valueName in key.GetValueNames())
            {
                values[valueName] = ReadRegistryKeyValues(key, valueName);
            }
        }

        /// <summary>
        /// The value as text (multi-strings joined with "; "), or null when the key or value is missing.
        /// </summary>
        public static string ReadRegistryKeyValues(RegistryKey key, string valueName)
        {
            object value = key?.GetValue(valueName);
            if (value == null)
            {
                return null;
            }

            string[] lines = value as string[];
            if (lines != null)
            {
                return string.Join("; ", lines);
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
