using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
    /// <summary>
    /// The IO data of a GSDML submodule as the device builder and the converter hand it to an external submodule
    /// converter: whether there is any, its data items with their bit items, and the texts of their IDs. Written from
    /// its callers (DeviceBuilder, GsdmlDeviceDescriptionConverter) and the converter contracts.
    /// </summary>
    internal static class IOConfig
    {
        /// <summary>The language key of the primary language (the external converters read their default texts under it).</summary>
        internal const string PrimaryLanguageKey = "en-en";

        /// <summary>Whether the submodule has an input or output data item.</summary>
        internal static bool CheckHasIOData(GsdSubmodule gsdSubmodule)
        {
            SubmoduleItemBaseTIOData ioData = gsdSubmodule.submoduleItem != null ? gsdSubmodule.submoduleItem.IOData : null;
            return ioData != null && (HasItems(ioData.Input) || HasItems(ioData.Output));
        }

        private static bool HasItems(IODataT data)
        {
            return data != null && data.DataItem != null && data.DataItem.Length > 0;
        }

        /// <summary>The text of that ID in the description's primary language; empty where it has none.</summary>
        internal static string GetPrimaryLang(ISO15745Profile gsd, string textId)
        {
            ApplicationProcessTExternalTextList list = gsd != null && gsd.ProfileBody != null && gsd.ProfileBody.ApplicationProcess != null
                ? gsd.ProfileBody.ApplicationProcess.ExternalTextList : null;
            if (textId == null || list == null || list.PrimaryLanguage == null)
                return string.Empty;
            ExternalTextT text = Array.Find(list.PrimaryLanguage, t => t.TextId == textId);
            return text != null && text.Value != null ? text.Value : string.Empty;
        }

        /// <summary>
        /// Gives the converter the submodule's input and output data items (type, use as bits, text ID, length) with
        /// their bit items, and the texts of all their IDs in the primary language and in each other language.
        /// </summary>
        internal static void InitIO(StringRefFactory textFactory, GsdSubmodule gsdSubmodule, ISubmoduleConverter converter)
        {
            SubmoduleItemBaseTIOData ioData = gsdSubmodule.submoduleItem != null ? gsdSubmodule.submoduleItem.IOData : null;
            if (ioData == null)
                return;
            HashSet<string> textIds = new HashSet<string>();
            AddItems(ioData.Input, converter.IoData.Inputs, textIds);
            AddItems(ioData.Output, converter.IoData.Outputs, textIds);

            foreach (string textId in textIds)
            {
                ExternalTextT text;
                if (textFactory.PrimaryLanguage.TryGetValue(textId, out text) && text.Value != null)
                    converter.AddLangResource(PrimaryLanguageKey, textId, text.Value);
                foreach (var language in textFactory.Languages)
                {
                    string key = language.Key.ToLowerInvariant() + "-" + language.Key.ToLowerInvariant();
                    if (key != PrimaryLanguageKey && language.Value.TryGetValue(textId, out text) && text.Value != null)
                        converter.AddLangResource(key, textId, text.Value);
                }
            }
        }

        private static void AddItems(IODataT data, IDataItemList list, HashSet<string> textIds)
        {
            if (!HasItems(data))
                return;
            foreach (IODataTDataItem item in data.DataItem)
            {
                IoDataType type = ToIoDataType(item.DataType);
                IDataItem dataItem = item.Length > 0
                    ? list.AddDataItem(type, item.UseAsBits, item.TextId, item.Length)
                    : list.AddDataItem(type, item.UseAsBits, item.TextId);
                AddText(item.TextId, textIds);
                if (item.BitDataItem == null)
                    continue;
                foreach (IODataTDataItemBitDataItem bit in item.BitDataItem)
                {
                    dataItem.AddBitDataItem((byte)bit.BitOffset, bit.TextId);
                    AddText(bit.TextId, textIds);
                }
            }
        }

        private static void AddText(string textId, HashSet<string> textIds)
        {
            if (!string.IsNullOrEmpty(textId))
                textIds.Add(textId);
        }

        /// <summary>The converter's data type of a GSDML data item type: the one of the same name, the F message trailers and combined types under the converter's names.</summary>
        internal static IoDataType ToIoDataType(DataItemTypeEnumT type)
        {
            switch (type)
            {
                case DataItemTypeEnumT.F_MessageTrailer4Byte: return IoDataType.FMessageTrailer4Byte;
                case DataItemTypeEnumT.F_MessageTrailer5Byte: return IoDataType.FMessageTrailer5Byte;
                case DataItemTypeEnumT.Float32Status8: return IoDataType.Float32Unsigned8;
                case DataItemTypeEnumT.TimeOfDaywithdateindication: return IoDataType.TimeOfDayWithDate;
                case DataItemTypeEnumT.TimeOfDaywithoutdateindication: return IoDataType.TimeOfDayWithoutDate;
                case DataItemTypeEnumT.TimeDifferencewithdateindication: return IoDataType.TimeDifferenceWithDate;
                case DataItemTypeEnumT.TimeDifferencewithoutdateindication: return IoDataType.TimeDifferenceWithoutDate;
            }
            IoDataType result;
            if (Enum.TryParse(type.ToString(), out result))
                return result;
            throw new NotSupportedException("IO data type " + type + " has no counterpart in the external converters.");
        }
    }
}
