/*
 * Maps a raw literal string to an entry of an EnumType list for a CIP data type. The IEC converter
 * parses the string, and the result is widened to a 64-bit number. It is then matched by value, or
 * for bit string types by the positions of its set bits.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    public static class EnumTypeCollectionExtension
    {
        /// <summary>
        /// Gets the enum type.
        /// </summary>
        /// <param name="enumTypeList">The enumerator list.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="stRawValue">The raw value.</param>
        /// <returns></returns>
        public static EnumType GetEnumType(this ReadOnlyCollection<EnumType> enumTypeList, CipDataType dataType, string stRawValue)
        {
            EnumType enumValue = null;
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object value = null;
            try
            {
                // An empty or null list, or an empty raw value, returns null without any parsing.
                if (enumTypeList != null && enumTypeList.Count > 0)
                {

                    if (!string.IsNullOrEmpty(stRawValue))
                    {
                        // Convert value to IEC value
                        TypeClass type;

                        converter.GetLiteralValue(stRawValue, out value, out type);
                        // convert values to long or ulong values
                        if (dataType.IsSignedNumeric())
                        {
                            // Widening puts every literal into one numeric form for the
                            // comparisons below. For an unsigned type, a negative value throws
                            // here and the method returns null.
                            value = System.Convert.ToInt64(value);
                        }
                        else
                        {
                            value = System.Convert.ToUInt64(value);
                        }
                        // For bitstring types we need to check each bit
                        if (dataType.IsBitString())
                        {
                            uint enumBit = 0;
                            // Each set bit is compared by its index (on a little-endian machine
                            // the index equals the bit number). Later matches overwrite earlier
                            // ones, so the highest matching bit wins. For example, 16#0A sets bits
                            // 1 and 3, so an entry with EnumValue 3 is returned if present,
                            // otherwise one with EnumValue 1.
                            BitArray bits = new BitArray(System.BitConverter.GetBytes(System.Convert.ToUInt64(value)));
                            foreach (var bit in bits)
                            {
                                if ((bool)bit)
                                {
                                    foreach (var item in enumTypeList)
                                    {
                                        if (item.EnumValue == enumBit)
                                            enumValue = item;
                                    }
                                }
                                enumBit++;
                            }
                        }
                        else
                        {
                            // Other types take the first entry whose EnumValue text equals the
                            // number's text, ignoring case.
                            enumValue = enumTypeList.FirstOrDefault(item => (string.Equals(item.EnumValue.ToString(), value.ToString(), System.StringComparison.InvariantCultureIgnoreCase)));
                        }

                    }

                }


            }
            catch
            {
            }
            // An exception from parsing or conversion is swallowed and leaves the result null.
            return enumValue;
        }
    }
}
