/*
 * Holds one default value of a parameter, addressed by index and subindex, built either from
 * numbers a caller passes in or by Parse from the text of a POU's attribute. Both paths end in
 * LookUpParameterManager, which asks the engineering system's index parameter manager whether the
 * controller's device has that parameter and, if it does, records the value and the parameter's
 * data type as a firmware parameter. Index and subindex combine into one key through
 * LxdGeneratorHelpFunctions.GetIndexSubIndexKey, so values can be looked up by address.
 */
using System;
using System.Globalization;

using PELTELOR.ElreVia.Core.LanguageModel;

using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
    /// <summary>
    /// A default value of a parameter for the TA, given by an attribute LanrovelParamDefault_… of a
    /// POU (Index=…, SubIndex=…, Value=…) or by another plug-in.
    /// </summary>
    internal class TaDefaultValue
    {
        /// <summary>
        /// The attribute's item names are upper-cased before they are compared with these, so the
        /// attribute may spell them in any case.
        /// </summary>
        private const string ItemNameIndex = "INDEX";
        private const string ItemNameSubIndex = "SUBINDEX";
        private const string ItemNameValue = "VALUE";

        /// <summary>
        /// Leaves Index and SubIndex at 0 and every string null until Parse fills them.
        /// </summary>
        public TaDefaultValue()
        {
        }

        /// <summary>
        /// The fields are set before the lookup because it reads Index and SubIndex and copies
        /// StrValue.
        /// </summary>
        public TaDefaultValue(ILesControllerDevice lesControllerDevice, ushort index, byte subIndex, string strValue)
        {
            Index = index;
            SubIndex = subIndex;
            StrValue = strValue;
            LookUpParameterManager(lesControllerDevice);
        }

        public int Index { get; private set; }
        public int SubIndex { get; private set; }
        public string StrValue { get; private set; }

        /// <summary>
        /// The POU and the attribute that gave the value; null for a value of another plug-in.
        /// </summary>
        public string NameOfPou { get; private set; }
        public string NamePragmaAttribute { get; private set; }

        /// <summary>
        /// Whether the parameter manager knows the parameter of the device (a firmware parameter).
        /// </summary>
        public bool FoundInParameterManager { get; private set; }
        public string BaseFirmwareParameterDeviceValue { get; private set; }
        public string BaseFirmwareParameterDeviceDataType { get; private set; }

        public static uint GetIndexSubIndexKey(int index, int subIndex)
        {
            return LxdGeneratorHelpFunctions.GetIndexSubIndexKey(index, subIndex);
        }

        public uint GetIndexSubIndexKey()
        {
            return GetIndexSubIndexKey(Index, SubIndex);
        }

        /// <summary>
        /// Reads index (decimal or 16#hex), subindex and value of the attribute; all three are
        /// needed.
        /// </summary>
        public bool Parse(ILesControllerDevice lesControllerDevice, string attributeName, ISignature signature, out string errorMessage)
        {
            // The POU and attribute names are stored first, so they stay set even when parsing
            // fails; index and subIndex stay null to tell "not given" apart from 0.
            errorMessage = null;
            NameOfPou = signature.Name;
            NamePragmaAttribute = attributeName;
            int? index = null;
            int? subIndex = null;
            foreach (LxdGeneratorHelpFunctions.NameValuePair nvp in LxdGeneratorHelpFunctions.SplitAttributeValues(signature.GetAttributeValue(attributeName)))
            {
                // When removing the string marks yields null, the raw value is used as it stands.
                string value = LxdGeneratorHelpFunctions.RemoveStringMarks(nvp.Value) ?? nvp.Value;
                switch (nvp.Name.ToUpperInvariant())
                {
                    case ItemNameIndex:
                    case ItemNameSubIndex:
                        int number = -1;
                        // A "16#" prefix selects hex: "16#1A2B" gives 6699, while "4096" is read
                        // as decimal; a null value fails.
                        bool ok = value != null && (value.StartsWith("16#", StringComparison.Ordinal)
                            ? int.TryParse(value.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number)
                            : int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number));
                        // Index must lie in 0..65535 and subindex in 0..255; "16#100" as a
                        // subindex is 256 and fails, and so does any negative number.
                        if (!ok || number < 0 || number > (nvp.Name.ToUpperInvariant() == ItemNameIndex ? 0xFFFF : 0xFF))
                        {
                            errorMessage = LxdGeneratorHelpFunctions.CreateErrorValueMessage(nvp, ResourceLxd.LxdErrorTaDefaultParseError);
                            return false;
                        }
                        // When an item appears twice, the later one overwrites the earlier.
                        if (nvp.Name.ToUpperInvariant() == ItemNameIndex)
                            index = number;
                        else
                            subIndex = number;
                        break;
                    // Item names other than these three are ignored; the value is stored at once,
                    // so it stays set even if a later check fails.
                    case ItemNameValue:
                        StrValue = value;
                        break;
                }
            }
            // Index and SubIndex are only assigned once all three items are present, so on failure
            // they keep their earlier values.
            if (index == null || subIndex == null || StrValue == null)
            {
                errorMessage = ResourceLxd.LxdErrorTaDefaultValueIsMissing;
                return false;
            }
            Index = index.Value;
            SubIndex = subIndex.Value;
            LookUpParameterManager(lesControllerDevice);
            return true;
        }

        /// <summary>
        /// With no controller, no device from it, or no such parameter, it returns without touching
        /// the firmware fields.
        /// </summary>
        private void LookUpParameterManager(ILesControllerDevice lesControllerDevice)
        {
            Lanrovel.Model.Device.IDevice device = lesControllerDevice?.GetDeviceFromLes();
            if (device == null)
                return;
            IIndexParameter indexParameter = APEnvironment.EngineeringSystemProvider.IndexParameterManager.GetIndexParameter(device, Index, SubIndex);
            if (indexParameter == null)
                return;
            FoundInParameterManager = true;
            BaseFirmwareParameterDeviceValue = StrValue;
            // The data type is kept as the text of the parameter's ItemDataType.
            BaseFirmwareParameterDeviceDataType = indexParameter.ItemDataType.ToString();
        }
    }
}
