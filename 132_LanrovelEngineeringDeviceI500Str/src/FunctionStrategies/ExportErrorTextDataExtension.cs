/*
 * Exports the error list of a device's LXD as error text data for the error-text export. The
 * constructor resolves the description managers and tracing into static fields, so every new
 * instance replaces the values that all instances share. GetExportDataForErrorText goes from the
 * device to its description and LDP, then loads one LXD per string-table culture of the first main
 * document. It builds one entry for each index in ParameterIndexList, listing the errors sorted by
 * number with German and French texts. Any exception is traced and whatever was collected so far
 * is returned.
 */
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Model;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using DorsaVo;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    /// <summary>
    /// Function extension to export error texts
    /// </summary>
    public class ExportErrorTextDataExtension : IExportErrorTextFunctionExtension
    {
        /// <summary>
        /// Each index yields one dictionary key of the form "0x603F:000".
        /// </summary>
        private static readonly List<string> ParameterIndexList = new List<string> { "603F" };

        private static ITracing tracing;

        private static ILxdDescriptionManager LxdDescriptionManager = null;
        private static IDescriptionManager DescriptionManager = null;

        #region Constructors

        /// <summary>
        /// Static fields are set here, so the static helpers depend on at least one instance having
        /// been constructed.
        /// </summary>
        public ExportErrorTextDataExtension()
        {
            LxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            DescriptionManager = SystemManager.GetService<IDescriptionManager>();

            tracing = SystemManager.GetTracing(this);
        }

        #endregion Constructors

        #region Public Methods

        public object Context { get; set; }

        /// <summary>
        /// Always answers true, for any device including null.
        /// </summary>
        public bool SupportsErrorTextsExport(IDevice device)
        {
            return true;
        }

        public Dictionary<string, List<ErrorTextData>> GetExportDataForErrorText()
        {
            return GetErrorTextData(Context as IDevice);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns an empty dictionary when there is no LDP, no main document, or an empty or
        /// missing error list. Errors are read from the device's LXD, while the localized texts
        /// come from the per-culture LXDs of the LDP.
        /// </summary>
        private static Dictionary<string, List<ErrorTextData>> GetErrorTextData(IDevice device)
        {
            var exportData = new Dictionary<string, List<ErrorTextData>>();
            var errorTextCabinetDataList = new List<ErrorTextData>();

            tracing.EnterMethod(device);

            try
            {
                var ldp = GetLdpForDevice(device);
                if (ldp != null && ldp.GetMainDocumentNames().Count > 0)
                {
                    var lxdDevice = LxdDescriptionManager.GetLxd(device);
                    var ldpCultureLxdDictionary = GetCultureLxdDictionary(ldp);

                    if (lxdDevice.ErrorList != null && lxdDevice.ErrorList.Errors.Count > 0)
                    {
                        foreach (var index in ParameterIndexList)
                        {
                            var errorList = lxdDevice.ErrorList.Errors.OrderBy(error => error.Number);
                            // The list is reused for every index; each dictionary entry receives
                            // its own copy through ToList when it is added.
                            errorTextCabinetDataList.Clear();
                            foreach (var errorElement in errorList)
                            {
                                var number = errorElement.Number.ToString(CultureInfo.InvariantCulture);
                                //Type Conversion ID in Hexadecimal format X.
                                var errorID = string.Format(CultureInfo.InvariantCulture, "0x{0:X}", (Convert.ToInt32(number, CultureInfo.InvariantCulture)));
                                var errorCode = errorElement.CDATA;
                                // Cultures that have no string table yield an empty string, not
                                // null.
                                var de = GetLocalisedStringFromDictionary(ldpCultureLxdDictionary, LXD.CiDeDe, errorElement.RID);
                                var fr = GetLocalisedStringFromDictionary(ldpCultureLxdDictionary, LXD.CiFrFr, errorElement.RID);
                                var errorTextData = new ErrorTextData(number, errorID, de, errorCode, fr);
                                errorTextCabinetDataList.Add(errorTextData);
                            }

                            //getting index from LXD list
                            //Default subindex 000
                            var errortextcabinetindex = string.Format(CultureInfo.InvariantCulture, "0x{0}:000", index);

                            //Add data into dictionary
                            exportData.Add(errortextcabinetindex, errorTextCabinetDataList.ToList());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is traced. Entries added before the exception stay in the
                // returned dictionary.
                tracing.Error(ex.Message);
            }

            tracing.LeaveMethod("Count = " + exportData.Count);
            return exportData;
        }

        /// <summary>
        /// Looks the culture up by CultureInfo equality and turns a null lookup result into an
        /// empty string.
        /// </summary>
        private static string GetLocalisedStringFromDictionary(Dictionary<CultureInfo, LXD> cultureLxdDictionary, CultureInfo culture, string rid)
        {
            var localisedString = string.Empty;

            if (cultureLxdDictionary.ContainsKey(culture))
            {
                localisedString = cultureLxdDictionary[culture].GetLocalizedStringFromDictionary(rid, culture);
            }

            return localisedString ?? string.Empty;
        }

        /// <summary>
        /// Reads only the first main document, so callers must have checked that one exists. A
        /// culture listed twice makes Add throw, which is caught by the caller's handler.
        /// </summary>
        private static Dictionary<CultureInfo, LXD> GetCultureLxdDictionary(LDP ldp)
        {
            var cultureLxdDictionary = new Dictionary<CultureInfo, LXD>();
            var documentName = ldp.GetMainDocumentNames()[0];
            var cultures = ldp.GetCulturesOfStringTables(documentName);
            foreach (var culture in cultures)
            {
                var lxd = ldp.GetLXD(documentName, new List<CultureInfo> { culture });
                cultureLxdDictionary.Add(culture, lxd);
            }

            return cultureLxdDictionary;
        }

        /// <summary>
        /// Returns null when either service could not be resolved in the constructor.
        /// </summary>
        private static LDP GetLdpForDevice(IDevice device)
        {
            if (DescriptionManager == null || LxdDescriptionManager == null)
            {
                return null;
            }

            var description = DescriptionManager.GetDescription(device);
            return LxdDescriptionManager.GetLdp(description);
        }

        #endregion
    }
}
