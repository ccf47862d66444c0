/*
 * Builds the error-text export for a device. It loads the device's description package and string
 * tables, then turns each error entry with an RID into a decimal and a hex error number plus
 * English, German and French texts. The rows are grouped under a formatted parameter key.
 * GetExportDataForErrorText reads the device from Context and delegates to the static
 * GetErrorTextData, which needs the static services the constructor fills, so an instance must be
 * constructed first. Exceptions during collection are traced, and the entries gathered so far are
 * still returned.
 */
using DorsaVo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Model;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Device.Contracts.Services;

namespace Lanrovel.AddIn.Devicec500.FunctionExtensions
{
    internal class ExportErrorTextFunctionExtension : IExportErrorTextFunctionExtension
    {
        public object Context { get; set; }

        /// <summary>
        /// Each entry names a parameter the rows are grouped under and becomes the suffix of its
        /// result key; one entry is listed.
        /// </summary>
        private static readonly List<string> c5xxParameterList = new List<string>() {"2010:005" };

        #region data members
        /// <summary>
        /// These fields are static: every construction re-resolves the services and overwrites
        /// them, so all instances share the latest values.
        /// </summary>
        private static ITracing tracing;
        private static ILxdDescriptionManager LxdDescriptionManager;
        private static IDescriptionManager DescriptionManager;
        #endregion

        #region Constructors
        public ExportErrorTextFunctionExtension() : base()
        {
            LxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            DescriptionManager = SystemManager.GetService<IDescriptionManager>();
            tracing = SystemManager.GetTracing(this);
        }
        #endregion

        #region IExportErrorTextFunctionExtension

        public bool SupportsErrorTextsExport(IDevice device)
        {
            return true;
        }

        /// <summary>
        /// Returns <see cref="ErrorTextData"/> grouped by error parameter for the device in <see cref="Context"/>.
        /// </summary>
        public Dictionary<string, List<ErrorTextData>> GetExportDataForErrorText()
        {
            var device = Context as IDevice;
            return GetErrorTextData(device);

        }
        /// <summary>
        /// Returns error text information grouped by error parameter
        /// </summary>
        private static Dictionary<string, List<ErrorTextData>> GetErrorTextData(IDevice device)
        {
            // Maps "0x" plus the parameter to its rows. The map stays empty when no description
            // package, main document or error list is found.
            Dictionary<string, List<ErrorTextData>> errorTextDataList = new Dictionary<string, List<ErrorTextData>>();

            var errorTextData = new List<ErrorTextData>();

            tracing.EnterMethod(device);
            try
            {
                var ldp = GetLdpForDevice(device);
                if (ldp != null && ldp.GetMainDocumentNames().Count > 0)
                {
                    var deviceLXD = LxdDescriptionManager.GetLxd(device);
                    var txtStringTables = GetLxdStringTables(ldp, deviceLXD.EnclosingLXD.FileName, LDP.StringTableType.ShortTxt);
                    var cppStringTables = GetLxdStringTables(ldp, deviceLXD.EnclosingLXD.FileName, LDP.StringTableType.Standard);

                    if (deviceLXD.ErrorList != null && deviceLXD.ErrorList.Errors.Count > 0)
                    {
                        foreach (string parameter in c5xxParameterList)
                        {
                            IEnumerable<LXDError> errorList = GetSortedErrorList(deviceLXD, parameter);
                            if (errorList.Any())
                            {
                                // The same list is reused for every parameter, so it is cleared
                                // first and copied with ToList when stored.
                                errorTextData.Clear();
                                foreach (var error in errorList)
                                {
                                    // An RID that does not split into two numbers gives an empty
                                    // string, and that error is left out of the export.
                                    var decimalNumber = GetFormattedDecimalNumber(error, parameter);
                                    if (!string.IsNullOrEmpty(decimalNumber))
                                    {
                                        // Parsing the decimal string back gives the hex column, so
                                        // 786437 becomes "0xC0005".
                                        var hex = string.Format(CultureInfo.InvariantCulture, "0x{0:X}", Convert.ToInt64(decimalNumber, CultureInfo.InvariantCulture));

                                        // Each language is looked up separately, and its text is
                                        // empty when neither a table nor the main document
                                        // supplies one.
                                        var englishDescription = GetText(deviceLXD.EnclosingLXD, cppStringTables, txtStringTables, error.RID, LXD.CiEnUs, error.CDATA);
                                        var germanDescription = GetText(deviceLXD.EnclosingLXD, cppStringTables, txtStringTables, error.RID, LXD.CiDeDe, error.CDATA);
                                        var frenchDescription = GetText(deviceLXD.EnclosingLXD, cppStringTables, txtStringTables, error.RID, LXD.CiFrFr, error.CDATA);

                                        ErrorTextData errorData = new ErrorTextData(decimalNumber, hex, germanDescription, englishDescription, frenchDescription);
                                        errorTextData.Add(errorData);
                                    }
                                }

                                if (errorTextData.Any())
                                {
                                    var formattedParameter = GetFormattedParameterName(deviceLXD, parameter);
                                    if (parameter.Equals("2010:005"))
                                    {
                                        // Sorting is numeric rather than by string, so "100000"
                                        // comes after "99999".
                                        errorTextData = errorTextData.OrderBy(tuple => Convert.ToInt64(tuple.DecimalNumber, CultureInfo.InvariantCulture)).ToList();
                                    }

                                    // Dictionary.Add throws on a repeated key; the catch below
                                    // then ends the export, keeping the rows already added.
                                    errorTextDataList.Add(formattedParameter, errorTextData.ToList());
                                }
                            }
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // Only the message is traced, and entries already in the dictionary are still
                // returned.
                tracing.Error(ex.Message);
            }

            tracing.LeaveMethod("Count = " + errorTextDataList.Count);
            return errorTextDataList;
        }

        private static string GetFormattedParameterName(LXDDevice device, string parameter)
        {
            // The device is not consulted: "2010:005" yields the key "0x2010:005".
            return String.Format(CultureInfo.InvariantCulture, "0x{0}", parameter);
        }


        /// <summary>
        /// Text is chosen in this order. A non-empty short-text entry for the culture and RID is
        /// returned trimmed. Otherwise the main document text is used, but only when the culture
        /// equals the document's own, and a standard-table entry replaces it. Finally a leading
        /// "%s:" is removed and the result is trimmed.
        /// </summary>
        private static string GetText(LXD lxdMainDocument,
             Dictionary<CultureInfo, Dictionary<string, string>> standardTxtStringTables,
             Dictionary<CultureInfo, Dictionary<string, string>> shortTxtStringTables,
             string rid, CultureInfo cultureInfo, string mainDocumentText)
        {
            string textSource = String.Empty;

            if (lxdMainDocument == null || String.IsNullOrEmpty(rid))
            {
                return textSource;
            }

            if (shortTxtStringTables != null)
            {
                if (shortTxtStringTables.ContainsKey(cultureInfo) && shortTxtStringTables[cultureInfo].ContainsKey(rid))
                {
                    string origTextWC = shortTxtStringTables[cultureInfo][rid];
                    if (!String.IsNullOrEmpty(origTextWC))
                    {
                        return origTextWC.Trim();
                    }
                }
            }

            if (cultureInfo.Equals(lxdMainDocument.Culture))
                textSource = mainDocumentText;

            // A standard-table entry wins over the main document text even when its value is empty
            // or null, which then yields an empty string.
            if (standardTxtStringTables != null)
            {
                if (standardTxtStringTables.ContainsKey(cultureInfo) && standardTxtStringTables[cultureInfo].ContainsKey(rid))
                {
                    textSource = standardTxtStringTables[cultureInfo][rid];
                }
            }

            if (String.IsNullOrEmpty(textSource))
            {
                return String.Empty;
            }

            if (textSource.StartsWith("%s:"))
                textSource = textSource.Substring(3);

            return textSource.Trim();
        }

        private static string GetFormattedDecimalNumber(LXDError error, string parameter)
        {
            string decimalNumber = string.Empty;

            // The first four RID characters are skipped and the rest is split on '.'. An RID
            // shorter than four characters throws here, and the caller's catch ends the whole
            // export.
            var majorMinorSeparated = error.RID.Substring(4).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

            if (majorMinorSeparated.Length != 2)
            {
                return string.Empty;
            }

            int majorValue;
            // Each part becomes four uppercase hex digits: a remainder of "12.5" gives "000C" and
            // "0005".
            var major = int.TryParse(majorMinorSeparated[0], out majorValue) ? majorValue.ToString("X4", CultureInfo.InvariantCulture) : string.Empty;

            int minorValue;
            var minor = int.TryParse(majorMinorSeparated[1], out minorValue) ? minorValue.ToString("X4", CultureInfo.InvariantCulture) : string.Empty;

            var hex = string.Format(CultureInfo.InvariantCulture, "0x{0}{1}", major, minor);

            if (string.IsNullOrEmpty(major) || string.IsNullOrEmpty(minor))
            {
                return string.Empty;
            }

            // Convert.ToInt64 with base 16 accepts the "0x" prefix, so "0x000C0005" becomes
            // 12*65536+5 = 786437.
            decimalNumber = Convert.ToInt64(hex, 16).ToString(CultureInfo.InvariantCulture);

            return decimalNumber;

        }

        private static IEnumerable<LXDError> GetSortedErrorList(LXDDevice device, string parameter)
        {
            // Returns every error with a non-empty RID, in its stored order; the rows are sorted
            // only later, after conversion.
            return (from error in device.ErrorList.Errors where !string.IsNullOrEmpty(error.RID) select error).ToList();
        }
        #endregion

        #region private helpers
        private static LDP GetLdpForDevice(IDevice device)
        {
            // Without either service no package is returned, and the export stays empty.
            if (DescriptionManager == null || LxdDescriptionManager == null)
            {
                return null;
            }
            var description = DescriptionManager.GetDescription(device);

            return LxdDescriptionManager.GetLdp(description);
        }
        private static Dictionary<CultureInfo, Dictionary<string, string>> GetLxdStringTables(
            LDP ldp, string fileName, LDP.StringTableType stringTableType)
        {
            Dictionary<CultureInfo, Dictionary<string, string>> stringTables = new Dictionary<CultureInfo, Dictionary<string, string>>();

            string documentName = fileName;
            // Falls back to the first main document when the file name is empty or not in the
            // package; the caller has already checked that the package has at least one main
            // document.
            if (string.IsNullOrEmpty(documentName) || !ldp.GetMainDocumentNames().Contains(documentName))
            {
                documentName = ldp.GetMainDocumentNames()[0];
            }

            foreach (var stringTableName in ldp.GetStringTableNames(documentName, stringTableType))
            {
                var stringTable = ldp.GetStringTable(documentName, stringTableName);
                {
                    if (stringTable != null)
                    {
                        if (stringTable.Culture != null && stringTable.StringTable != null)
                        {
                            // Tables of the same culture are merged, so RIDs from several tables
                            // share one lookup per culture.
                            if (!stringTables.ContainsKey(stringTable.Culture))
                            {
                                stringTables.Add(stringTable.Culture, new Dictionary<string, string>());
                            }

                            var stringTableEntries = stringTables[stringTable.Culture];
                            foreach (var stringTableEntry in stringTable.StringTable.StringTableEntries)
                            {
                                // Add throws when an RID repeats within a culture, and the
                                // caller's catch then ends the export.
                                stringTableEntries.Add(stringTableEntry.RID, stringTableEntry.CDATA);
                            }
                        }
                    }
                }
            }
            return stringTables;
        }

        #endregion
    }
}
