using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;


namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin
{
    abstract class Helper
    {
        /// <summary>
        /// True only for ids of the form "1028 XXXX", where XXXX is hex below 0x300 or from 0x360
        /// to 0x36F; for example "1028 36A" is true and "1028 370" is false.
        /// </summary>
        public static bool IsWinCeControllerOrC7xx(string targetId)
        {
            if ((targetId != null) && (targetId.Split(' ').Length == 2) && string.Equals(targetId.Split(' ')[0], "1028") && (ushort.TryParse(targetId.Split(' ')[1], NumberStyles.HexNumber, null, out ushort typI) && ((typI < (ushort)0x300) || ((typI >= 0x360) && (typI <= 0x36F)))))
            {
                return true;
            }
            return false;
        }

        /// <summary>
		/// Create a new temporary CSV-File with the correct separator for the current locale.
		/// The old seperator is removed from the file and a new file with the new escape symbol is created in a temp directory.
		/// </summary>
		/// <param name="csvFilePath">The path to the file which should be exchanged</param>
		/// <param name="csvChanged">The flag that gets set when the file was adapted</param>
		/// <returns>The current file or the altered file</returns>
		public static string AdaptCsvToRegionSettings(string csvFilePath, out bool csvChanged)
        {
            // The list separator of the current culture, for example ";" under many European
            // locales and "," under en-US.
            string listSeperator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

            StreamReader file = new StreamReader(csvFilePath);

            string escapeChar = ReturnUsedSeperator(file);

            file.Close();

            //If the the seperator is the Listseperator or couldnt be determined the original file is returned
            if (escapeChar == null || escapeChar == listSeperator)
            {
                csvChanged = false;

                return csvFilePath;
            }

            string csvContent = File.ReadAllText(csvFilePath);

            // Replaces occurrences outside quoted fields and quotes values holding the new separator.
            csvContent = ReplaceSeparatorOutsideQuotes(csvContent, escapeChar, listSeperator);

            // Each call makes a new random folder and file name under the temp path, so earlier
            // copies are not overwritten.
            string temporatyDirectory = GetTemporaryDirectory() + "\\" + Path.GetRandomFileName() + ".csv"; ;

            File.WriteAllText(temporatyDirectory, csvContent);

            csvChanged = true;

            return temporatyDirectory;
        }

        /// <summary>
        /// Replaces the separator outside quoted fields and quotes unquoted values that contain the new separator.
        /// </summary>
        private static string ReplaceSeparatorOutsideQuotes(string content, string oldSeparator, string newSeparator)
        {
            StringBuilder result = new StringBuilder();
            StringBuilder field = new StringBuilder();
            bool inQuotes = false;
            for (int i = 0; i <= content.Length; i++)
            {
                bool atEnd = i == content.Length;
                bool isSeparator = !atEnd && !inQuotes && string.CompareOrdinal(content, i, oldSeparator, 0, oldSeparator.Length) == 0;
                bool isLineBreak = !atEnd && !inQuotes && (content[i] == '\r' || content[i] == '\n');
                if (atEnd || isSeparator || isLineBreak)
                {
                    string value = field.ToString();
                    if (!value.StartsWith("\"") && value.Contains(newSeparator))
                    {
                        value = "\"" + value.Replace("\"", "\"\"") + "\"";
                    }
                    result.Append(value);
                    field.Clear();
                    if (isSeparator)
                    {
                        result.Append(newSeparator);
                        i += oldSeparator.Length - 1;
                    }
                    else if (isLineBreak)
                    {
                        result.Append(content[i]);
                    }
                    continue;
                }
                if (content[i] == '"' && (field.Length == 0 || field[0] == '"'))
                {
                    inQuotes = !inQuotes;
                }
                field.Append(content[i]);
            }
            return result.ToString();
        }

        /// <summary>
        /// Determine the separator which was used in a CSV-Datafile by checking the first rows.
        /// </summary>
        /// <param name="csvStream">A stream reader of the processed CSV-File</param>
        /// <returns>Null if the separate couldnt be determined otherwise the separator</returns>
        private static string ReturnUsedSeperator(StreamReader csvStream)
        {
            // Checked in this order, so a line holding both ";" and "," counts as ";".
            List<string> separators = new List<string>
            {
                ";",
                ",",
                "\t"
            };

            //first line should be the header
            csvStream.ReadLine();

            //We only check the second line
            string csvLine = csvStream.ReadLine();

            // Rewinds the reader so the caller could read the file from the start again.
            csvStream.BaseStream.Position = 0;
            csvStream.DiscardBufferedData();

            if (csvLine == null)
            {
                return null;
            }

            foreach (string separator in separators)
            {
                if (csvLine.Contains(separator))
                {
                    return separator;
                }
            }

            // No known separator found; returning the list separator makes the caller keep the
            // file unchanged.
            return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
        }

        /// <summary>
        /// Creates and returns a new random folder under the temp path's csvImports folder.
        /// </summary>
        private static string GetTemporaryDirectory()
        {
            string tempDirectory = Path.Combine(Path.GetTempPath(), "csvImports", Path.GetRandomFileName());

            //The chance to create the same random file is really low but if it should happen the function will try to create a new tempdir
            if (File.Exists(tempDirectory))
            {
                return GetTemporaryDirectory();
            }
            Directory.CreateDirectory(tempDirectory);
            return tempDirectory;
        }
    }
}
