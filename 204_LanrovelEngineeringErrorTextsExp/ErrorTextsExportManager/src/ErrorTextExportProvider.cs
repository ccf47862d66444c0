using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ErrorTextsExportManager;

namespace Lanrovel.Implementations.ErrorTextsExportManager
{
    /// <summary>
    /// Writes the error texts of devices into one export file, ErrorTexts.csv in the folder
    /// "Lanrovel" of the user's documents: one line per error, under the device and the error
    /// parameter that the device's export function extension groups it by.
    /// </summary>
    [Component]
    internal class ErrorTextExportProvider : IExportProvider
    {
        private const string Separator = ";";
        private readonly ITracing tracing;

        public ErrorTextExportProvider()
        {
            tracing = SystemManager.GetTracing(this);
        }

        /// <summary>The export file: ErrorTexts.csv in the folder "Lanrovel" of the user's documents.</summary>
        internal static string ExportFileName
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Lanrovel", "ErrorTexts.csv"); }
        }

        /// <summary>
        /// False when no device has error texts to export (no file is written) or the file cannot
        /// be written.
        /// </summary>
        public bool WriteExportErrorFile(IEnumerable<IDevice> devices)
        {
            tracing.EnterMethod(devices);
            var lines = new List<string>();
            foreach (var device in devices)
            {
                var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IExportErrorTextFunctionExtension>(device);
                if (extension == null || !extension.SupportsErrorTextsExport(device))
                {
                    continue;
                }
                foreach (var parameter in extension.GetExportDataForErrorText())
                {
                    foreach (var data in parameter.Value)
                    {
                        var errorText = new ErrorTextData(data.DecimalNumber, data.HexValue, data.GermanText, data.EnglishText, data.FrenchText);
                        lines.Add(Line(device.DisplayName, parameter.Key, errorText.DecimalNumber, errorText.HexValue, errorText.GermanText, errorText.EnglishText, errorText.FrenchText));
                    }
                }
            }

            if (lines.Count == 0)
            {
                tracing.LeaveMethod(false);
                return false;
            }

            try
            {
                var fileName = ExportFileName;
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                lines.Insert(0, Line("Device", "Parameter", "Decimal", "Hex", "German", "English", "French"));
                File.WriteAllLines(fileName, lines, new UTF8Encoding(true));
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                tracing.Exception("Writing the error text export file failed.", ex);
                tracing.LeaveMethod(false);
                return false;
            }
            tracing.LeaveMethod(true);
            return true;
        }

        /// <summary>A field holding the separator, a quote or a line break is quoted.</summary>
        private static string Line(params string[] fields)
        {
            return string.Join(Separator, fields.Select(field =>
                field != null && field.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0 ? "\"" + field.Replace("\"", "\"\"") + "\"" : field));
        }
    }
}
