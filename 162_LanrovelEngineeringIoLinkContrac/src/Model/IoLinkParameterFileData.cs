using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Iodd.Abstractions;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    /// <summary>
    ///     Data from an parameter value file.
    /// </summary>
    public class IoLinkParameterFileData
    {
        /// <summary>
        /// This field is public and can be changed by any caller.
        /// </summary>
        public static string IoLinkParameterValueSetFileExtension = ".IolParValSet";
        private readonly List<IoLinkParameterValue> myParameterValues;
        private readonly Dictionary<string, string> deviceNameTranslations = new Dictionary<string, string>();

        /// <summary>
        ///     Main intitialization of the Data.
        /// </summary>
        /// <param name="format">Format will be written in the file.</param>
        public IoLinkParameterFileData(string format)
        {
            Format = format;
            myParameterValues = new List<IoLinkParameterValue>();
        }

        /// <summary>
        ///     Get property for the VendorName.
        /// </summary>
        public string Vendor { get; private set; }

        /// <summary>
        ///     Get property for the VendorId.
        /// </summary>
        public uint VendorId { get; private set; }

        /// <summary>
        ///     Get property for the DeviceId.
        /// </summary>
        public uint DeviceId { get; private set; }

        /// <summary>
        ///     Get property for the ProfileRevision.
        /// </summary>
        public IoddIdentifier.ProfileRevision ProfileRevision { get; private set; }

        /// <summary>
        ///     Get property for the format.
        /// </summary>
        public string Format { get; }

        /// <summary>
        ///     Get property for the ParameterValue-List.
        /// </summary>
        public ReadOnlyCollection<IoLinkParameterValue> ParameterValues
        {
            // Each call wraps the live list, so the view shows values added later, but callers
            // cannot add or remove through it.
            get { return new ReadOnlyCollection<IoLinkParameterValue>(myParameterValues); }
        }

        /// <summary>
        ///     Set all the IO-Link identification data informations.
        /// </summary>
        /// <param name="vendorId">Vendor-Id (uint) of the device.</param>
        /// <param name="deviceId">Device-id (uint) of the device.</param>
        /// <param name="profileRevision">Profile revision of the device.</param>
        /// <param name="vendorName">Vendor of the device.</param>
        public void SetIoLinkIdentificationData(uint vendorId, uint deviceId, IoddIdentifier.ProfileRevision profileRevision,
                                                string vendorName)
        {
            VendorId = vendorId;
            DeviceId = deviceId;
            ProfileRevision = profileRevision;
            Vendor = vendorName;
        }

        /// <summary>Add a parameter value data to the parameter value list.</summary>
        /// <param name="parameterValue">The parameter value to be added to the list.</param>
        public void AddParameterValue(IoLinkParameterValue parameterValue)
        {
            myParameterValues.Add(parameterValue);
        }

        /// <summary>Add a device name translation by using a language id and the device name itself.</summary>
        /// <param name="languageId">An IODD language id to inovoke a translation to the written xml file.</param>
        /// <param name="deviceName">The translated device name.</param>
        public void AddDeviceNameTranslation(string languageId, string deviceName)
        {
            // Adding a second name for the same language id replaces the first one.
            deviceNameTranslations[languageId] = deviceName;
        }

        /// <summary>
        ///     Get a device name translation with the given language id.
        /// </summary>
        /// <param name="languageId">The language id.</param>
        /// <returns>
        ///     The device name translation, the first available translation if the language is not found,
        ///     or an empty string if there are no translations.
        /// </returns>
        public string GetDeviceName(string languageId)
        {
            if (deviceNameTranslations == null || deviceNameTranslations.Count == 0)
            {
                return string.Empty;
            }

            string result;
            // An unknown language falls back to an arbitrary stored translation. Dictionary order
            // is not guaranteed, so "first" is not a defined choice.
            if (!deviceNameTranslations.TryGetValue(languageId, out result))
            {
                return deviceNameTranslations.First().Value;
            }

            return result;
        }

        /// <summary>
        ///     Try to get a parameter (value) by using the given IO-Link-parameter
        /// address.
        /// </summary>
        /// <param name="ioLinkParameterAddress">The needed address information.</param>
        /// <returns>The built parameter value or null if not found.</returns>
        public IoLinkParameterValue GetParameterValue(IoLinkParameterAddress ioLinkParameterAddress)
        {
            if (ParameterValues == null || ParameterValues.Count == 0 || ioLinkParameterAddress == null)
            {
                return null;
            }

            // This is a linear scan, and when several values share an address the first one added
            // wins.
            foreach (var parameterValue in ParameterValues)
            {
                // Entries without a parameter or address are skipped instead of throwing.
                if (parameterValue?.Parameter?.Address == null)
                {
                    continue;
                }

                if (ioLinkParameterAddress.Equals(parameterValue.Parameter.Address))
                {
                    return parameterValue;
                }
            }

            return null;
        }
    }
}
