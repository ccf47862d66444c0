/*
 * Builds, for the device held in Context, a table of error texts keyed by a formatted parameter
 * name, where each row carries the error number in decimal and hexadecimal plus English, German
 * and French texts. The constructor fills the static service fields that all the static helpers
 * read. GetErrorTextData drives the work: GetLdpForDevice finds the LDP, GetLxdStringTables loads
 * per-culture string tables, GetSortedErrorList filters and orders the LXD error list per
 * parameter, GetFormattedDecimalNumber numbers each error and GetText picks its text per culture.
 * Any exception is traced, and whatever was built up to that point is returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Model;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using DorsaVo;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
    /// <summary>
    /// Implementation of IExportErrorTextFunctionExtension
    /// </summary>
    public class ExportErrorTextDataExtension : IExportErrorTextFunctionExtension
    {
        #region Static Fields

        /// <summary>
        /// Static and reassigned by every construction, so all instances share the tracing object
        /// of the most recently constructed one.
        /// </summary>
        private static ITracing tracing;

        /// <summary>
        /// Compared case-insensitively against the start of the description's encoded type in
        /// IsI950Device.
        /// </summary>
        private const string i950EncodedTypePrefix = "190";
        /// <summary>
        /// Parameters exported for devices not detected as i950; each entry must match a case in
        /// both GetSortedErrorList and GetFormattedDecimalNumber, or it yields no rows.
        /// </summary>
        private static readonly List<string> nonI950ParameterList = new List<string>
        {
            "603F:000",
        };
        /// <summary>
        /// Parameters exported for i950 devices; list order sets the order in which keys are added
        /// to the result.
        /// </summary>
        private static readonly List<string> i950ParameterList = new List<string>
        {
            "2010:005",
            "603F:000",
        };

        /// <summary>
        /// Fallback marker searched case-insensitively in the LXD product info text when the
        /// encoded type does not match the prefix.
        /// </summary>
        private const string i950DeviceText = "i950";
        /// <summary>
        /// Static service references set in the constructor; GetLdpForDevice returns null when
        /// either is null, which leaves the export empty.
        /// </summary>
        private static ILxdDescriptionManager LxdDescriptionManager;
        private static IDescriptionManager DescriptionManager;

        #endregion Static Fields

        /// <summary>
        /// Initializes a new instance of the ExportErrorTextDataExtension class.
        /// </summary>
        public ExportErrorTextDataExtension()
        {
            // Each new instance fetches the services again and overwrites the static fields shared
            // by all instances.
            LxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            DescriptionManager = SystemManager.GetService<IDescriptionManager>();
            tracing = SystemManager.GetTracing(this);
        }

        #region IFunctionStrategy members

        /// <summary>
        /// Gets or sets the function strategy context.
        /// This is typically the instance given by the function extension (function property extension).
        /// </summary>
        public object Context { get; set; }

        /// <summary>
        /// Determines whether the device supports the export of error texts.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// True if export is supported by device, otherwise false.
        /// </returns>
        public bool SupportsErrorTextsExport(IDevice device)
        {
            return true;
        }

        /// <summary>
        /// Returns the error text data for a error message.
        /// </summary>
        /// <returns>
        /// Dictionary of input/output data requests and their data response
        /// </returns>
        public Dictionary<string, List<ErrorTextData>> GetExportDataForErrorText()
        {
            // The cast yields null when Context is not an IDevice, and that null is passed on as
            // the device.
            return GetErrorTextData(Context as IDevice);
        }

        #endregion IFunctionStrategy members

        #region Private Methods

        private static Dictionary<string, List<ErrorTextData>> GetErrorTextData(IDevice device)
        {
            // Maps the formatted parameter name to the rows exported for that parameter.
            Dictionary<string, List<ErrorTextData>> result = new Dictionary<string, List<ErrorTextData>>();
            // Reused for every parameter: it is cleared before each parameter and copied at the
            // Add, so entries already in the result are not changed by later clearing.
            List<ErrorTextData> textData = new List<ErrorTextData>();

            tracing.EnterMethod(device);

            try
            {
                // An LDP with at least one main document is required, because GetLxdStringTables
                // falls back to the first main document name.
                LDP ldp = GetLdpForDevice(device);
                if (ldp != null && ldp.GetMainDocumentNames().Count > 0)
                {
                    LXDDevice mainlxdDevice = LxdDescriptionManager.GetLxd(device);
                    // ErrorExplanation tables are passed to GetText as the short texts, which win;
                    // Document tables act as the standard fallback.
                    Dictionary<CultureInfo, Dictionary<string, string>> shortTextStringTables = GetLxdStringTables(ldp, mainlxdDevice.EnclosingLXD.FileName, LDP.StringTableType.ErrorExplanation);
                    Dictionary<CultureInfo, Dictionary<string, string>> errorDescriptionStringTables = GetLxdStringTables(ldp, mainlxdDevice.EnclosingLXD.FileName, LDP.StringTableType.Document);
                    if (mainlxdDevice.ErrorList != null && mainlxdDevice.ErrorList.Errors.Count > 0)
                    {
                        // Picks the parameter list; IsI950Device is only reached once an LDP has
                        // been found.
                        var elemFilter = IsI950Device(device) ? i950ParameterList : nonI950ParameterList;
                        foreach (string parameter in elemFilter)
                        {
                            // A parameter with no matching case gets an empty list and is skipped.
                            IEnumerable<DorsaVo.LXDError> filteredErrorList = GetSortedErrorList(mainlxdDevice, parameter);

                            if (filteredErrorList.Any())
                            {
                                textData.Clear();
                                foreach (DorsaVo.LXDError error in filteredErrorList)
                                {
                                    // An empty number means no value could be derived from the
                                    // error, so the error produces no row.
                                    string formattedDecimalNumber = GetFormattedDecimalNumber(error, parameter);
                                    if (!string.IsNullOrEmpty(formattedDecimalNumber))
                                    {
                                        // The decimal text is re-rendered as uppercase hex, e.g.
                                        // "4096" becomes "0x1000"; non-numeric text would throw
                                        // and end the whole export through the catch below.
                                        string hexaDecimalNumber = string.Format(CultureInfo.InvariantCulture, "0x{0:X}", Convert.ToInt64(formattedDecimalNumber, CultureInfo.InvariantCulture));
                                        // CDATA is the main document text, used only when the
                                        // requested culture equals the LXD's own culture.
                                        string errorTextEnglish = GetText(mainlxdDevice.EnclosingLXD, errorDescriptionStringTables, shortTextStringTables, error.RID, LXD.CiEnUs, error.CDATA);
                                        string errorTextGerman = GetText(mainlxdDevice.EnclosingLXD, errorDescriptionStringTables, shortTextStringTables, error.RID, LXD.CiDeDe, error.CDATA);
                                        string errorTextFrench = GetText(mainlxdDevice.EnclosingLXD, errorDescriptionStringTables, shortTextStringTables, error.RID, LXD.CiFrFr, error.CDATA);

                                        // The constructor takes German before English, unlike the
                                        // order in which the texts are fetched.
                                        ErrorTextData data = new ErrorTextData(formattedDecimalNumber, hexaDecimalNumber, errorTextGerman, errorTextEnglish, errorTextFrench);
                                        textData.Add(data);
                                    }
                                }

                                if (textData.Any())
                                {
                                    string key = GetFormattedParameterName(mainlxdDevice, parameter);
                                    // Only 2010:005 rows are sorted here; 603F:000 rows already
                                    // arrive ordered by Number from GetSortedErrorList.
                                    if (parameter.Equals("2010:005"))
                                    {
                                        textData = textData.OrderBy(tuple => tuple.DecimalNumber).ToList();
                                    }

                                    // Adds a copy of the reused list; keys are distinct because
                                    // each parameter appears once in its list and maps to its own
                                    // name.
                                    result.Add(key, textData.ToList());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is traced; the entries added before the failure are still
                // returned.
                tracing.Error(e.Message);
            }

            tracing.LeaveMethod("Count = " + result.Count);
            return result;
        }

        /// <summary>
        /// Detects an i950 either by the encoded type prefix of the device description or, failing
        /// that, by the marker text in the LXD product info.
        /// </summary>
        private static bool IsI950Device(IDevice device)
        {
            IDeviceDescription deviceDescription = DescriptionManager.GetDescription(device);
            string encodedType = deviceDescription.Identity.EncodedType;
            if (!string.IsNullOrEmpty(encodedType) && encodedType.StartsWith(i950EncodedTypePrefix, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            LXDDevice lxdDevice = LxdDescriptionManager.GetLxd(device);
            string productInfo = lxdDevice.Identity.ProductInfoText;
            return !string.IsNullOrEmpty(productInfo) && productInfo.IndexOf(i950DeviceText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// For 2010:005, when object 0x5030 (20528) has record sub-object 114 in the LXD object
        /// list, the key names both, e.g. "0x2010:005, 0x5030:114"; otherwise it is "0x" plus the
        /// parameter, e.g. "0x603F:000".
        /// </summary>
        private static string GetFormattedParameterName(LXDDevice device, string parameter)
        {
            if (parameter.Equals("2010:005"))
            {
                int index = Convert.ToInt32("5030", 16);
                if (device.ObjectList != null
                    && device.ObjectList.GetObject(index) != null
                    && device.ObjectList.GetObject(index).GetRecordSubObject(114) != null)
                {
                    return string.Format(CultureInfo.InvariantCulture, "0x{0}, 0x5030:114", parameter);
                }
            }

            return string.Format(CultureInfo.InvariantCulture, "0x{0}", parameter);
        }

        /// <summary>
        /// For 603F:000 the error number itself is used; for 2010:005 the number is built from the
        /// RID, and any other parameter gives an empty string.
        /// </summary>
        private static string GetFormattedDecimalNumber(DorsaVo.LXDError error, string parameter)
        {
            string formattedDecimalNumber = string.Empty;

            switch (parameter)
            {
                case "603F:000":
                    formattedDecimalNumber = error.Number.ToString(CultureInfo.InvariantCulture);
                    break;

                case "2010:005":
                    // Drops the first four characters of the RID; a RID shorter than that throws,
                    // which ends the export through the outer catch.
                    formattedDecimalNumber = error.RID.Substring(4);
                    string[] numbers = formattedDecimalNumber.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    // Exactly an index part and a sub-index part must remain after splitting on
                    // '.'; anything else gives an empty result.
                    if (numbers.Length != 2)
                    {
                        formattedDecimalNumber = string.Empty;
                    }
                    else
                    {
                        int indexNumberValue;
                        // Each part is parsed as decimal and written as at least four uppercase
                        // hex digits; a part that fails to parse gives an empty string, which
                        // empties the final result.
                        string indexNumberInHexadecimal = int.TryParse(numbers[0], out indexNumberValue) ? indexNumberValue.ToString("X4", CultureInfo.InvariantCulture) : string.Empty;
                        int subIndexNumberValue;
                        string subIndexNumberInHexadecimal = int.TryParse(numbers[1], out subIndexNumberValue) ? subIndexNumberValue.ToString("X4", CultureInfo.InvariantCulture) : string.Empty;
                        string combinedHexNumberStr = string.Format(CultureInfo.InvariantCulture, "0x{0}{1}", indexNumberInHexadecimal, subIndexNumberInHexadecimal);
                        // Convert.ToInt64 with base 16 accepts the "0x" prefix; e.g. "8208.5"
                        // gives "2010" and "0005", so "0x20100005" becomes 537919493.
                        formattedDecimalNumber = !string.IsNullOrEmpty(indexNumberInHexadecimal) && !string.IsNullOrEmpty(subIndexNumberInHexadecimal) ? Convert.ToInt64(combinedHexNumberStr, 16).ToString(CultureInfo.InvariantCulture) :  string.Empty;
                    }

                    break;
            }

            return formattedDecimalNumber;
        }

        /// <summary>
        /// For 603F:000 keeps errors whose Number is not -1, in ascending Number order; for
        /// 2010:005 keeps errors with a non-empty RID in their original order; any other parameter
        /// gets an empty list.
        /// </summary>
        private static IEnumerable<DorsaVo.LXDError> GetSortedErrorList(LXDDevice device, string parameter)
        {
            List<DorsaVo.LXDError> filteredErrorList = new List<DorsaVo.LXDError>();
            switch (parameter)
            {
                case "603F:000":
                    filteredErrorList = device.ErrorList.Errors.Where(error => error.Number != -1L).OrderBy(error => error.Number).ToList();
                    break;

                case "2010:005":
                    filteredErrorList = device.ErrorList.Errors.Where(error => !string.IsNullOrEmpty(error.RID)).ToList();
                    break;
                default:
                    break;
            }

            return filteredErrorList;
        }

        /// <summary>
        /// Order of lookup: a non-empty short text for the culture and RID wins, trimmed; otherwise
        /// the main document text if the culture matches, replaced by the standard table entry when
        /// one exists. An empty RID gives empty text.
        /// </summary>
        private static string GetText(LXD lxdMainDocument, Dictionary<CultureInfo, Dictionary<string, string>> standardTxtStringTables, Dictionary<CultureInfo, Dictionary<string, string>> shortTxtStringTables, string rid, CultureInfo cultureInfo, string mainDocumentText)
        {
            string text = string.Empty;

            if (lxdMainDocument == null || string.IsNullOrEmpty(rid))
            {
                return text;
            }

            if (shortTxtStringTables != null && shortTxtStringTables.ContainsKey(cultureInfo))
            {
                if (shortTxtStringTables[cultureInfo].ContainsKey(rid))
                {
                    text = shortTxtStringTables[cultureInfo][rid];
                    if (!string.IsNullOrEmpty(text))
                    {
                        return text.Trim();
                    }
                }
            }

            if (cultureInfo.Equals(lxdMainDocument.Culture))
            {
                text = mainDocumentText;
            }

            if (standardTxtStringTables != null)
            {
                // An existing entry replaces the main document text even when the entry itself is
                // empty, in which case the result is empty.
                if (standardTxtStringTables.ContainsKey(cultureInfo) && standardTxtStringTables[cultureInfo].ContainsKey(rid))
                {
                    text = standardTxtStringTables[cultureInfo][rid];
                }
            }

            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // A leading "%s:" marker is removed before trimming, so "%s: Overcurrent" becomes
            // "Overcurrent".
            if (text.StartsWith("%s:"))
            {
                text = text.Substring(3);
            }

            return text.Trim();
        }

        /// <summary>
        /// Uses the given file name as the main document key when the LDP lists it, else the first
        /// main document name, and merges all string tables of the requested type into one
        /// dictionary per culture.
        /// </summary>
        private static Dictionary<CultureInfo, Dictionary<string, string>> GetLxdStringTables(LDP ldp, string fileName, LDP.StringTableType stringTableType)
        {
            var result = new Dictionary<CultureInfo, Dictionary<string, string>>();
            string key = fileName;
            if (string.IsNullOrEmpty(key) || !ldp.GetMainDocumentNames().Contains(key))
            {
                key = ldp.GetMainDocumentNames()[0];
            }

            IList<string> stringTableNames = ldp.GetStringTableNames(key, stringTableType);
            foreach (string stringTableName in stringTableNames)
            {
                LXD stringTableLxd = ldp.GetStringTable(key, stringTableName);
                // Tables with no culture or no string table content are skipped.
                if (stringTableLxd == null || stringTableLxd.Culture == null || stringTableLxd.StringTable == null)
                {
                    continue;
                }

                if (!result.ContainsKey(stringTableLxd.Culture))
                {
                    result.Add(stringTableLxd.Culture, new Dictionary<string, string>());
                }

                Dictionary<string, string> textList = result[stringTableLxd.Culture];
                foreach (LXDLocalizedElement element in stringTableLxd.StringTable.StringTableEntries)
                {
                    // A RID repeated within one culture throws on Add, which ends the export
                    // through the catch in GetErrorTextData.
                    textList.Add(element.RID, element.CDATA);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when either service is missing; otherwise resolves the LDP through the
        /// device description.
        /// </summary>
        private static LDP GetLdpForDevice(IDevice device)
        {
            if (DescriptionManager == null || LxdDescriptionManager == null)
            {
                return null;
            }

            IDeviceDescription description = DescriptionManager.GetDescription(device);
            return LxdDescriptionManager.GetLdp(description);
        }
        #endregion Private Methods
    }
}
