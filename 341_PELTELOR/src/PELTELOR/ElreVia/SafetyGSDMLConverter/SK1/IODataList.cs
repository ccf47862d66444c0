/*
 * Collects I/O data items in a list, building each IODataItem from its type, bit flag, text ID,
 * optional length and subordinate flag, appending it and handing it back so the caller can set
 * more on it. The compatibility overloads forward to the subordinate-aware ones with subordinate
 * false. The list also enumerates as plain IDataItem through an explicit interface method.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    internal class IODataList : List<IDataItem2>, IDataItemList2
    {
        internal IODataList()
            : base()
        {
        }

        //Here for compatibility
        public IDataItem AddDataItem(IoDataType dataType, bool useAsBits, string textID)
        {
            // Compatibility path: the item is created as non-subordinate, and its length is left
            // unspecified.
            return this.AddDataItem(dataType, useAsBits, textID, false);
        }

        //Here for compatibility
        public IDataItem AddDataItem(IoDataType dataType, bool useAsBits, string textID, UInt16 length)
        {
            return this.AddDataItem(dataType, useAsBits, textID, length, false);
        }

        public IDataItem2 AddDataItem(IoDataType dataType, bool useAsBits, string textID, bool subordinate)
        {
            IODataItem iDataItem = new IODataItem();

            iDataItem.DataType = dataType;
            iDataItem.UseAsBits = useAsBits;
            iDataItem.TextID = textID;
            iDataItem.Subordinate = subordinate;

            this.Add(iDataItem);

            return iDataItem;
        }

        public IDataItem2 AddDataItem(IoDataType dataType, bool useAsBits, string textID, UInt16 length, bool subordinate)
        {
            IODataItem iDataItem = new IODataItem();

            iDataItem.DataType = dataType;
            iDataItem.UseAsBits = useAsBits;
            iDataItem.TextID = textID;
            // LengthSpecified is set only in this overload, so a length passed here is marked as
            // given, while the overload without a length never sets it.
            iDataItem.LengthSpecified = true;
            iDataItem.Length = length;
            iDataItem.Subordinate = subordinate;

            this.Add(iDataItem);

            return iDataItem;
        }
        /// <summary>
        /// Casts the list's own enumerator so the list can be enumerated as IDataItem as well as
        /// IDataItem2.
        /// </summary>
        IEnumerator<IDataItem> IEnumerable<IDataItem>.GetEnumerator()
        {
            return (IEnumerator<IDataItem>)this.GetEnumerator();
        }
    }
}
