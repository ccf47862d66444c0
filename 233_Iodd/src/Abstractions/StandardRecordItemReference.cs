/*
 * Gathers, for one standard record item reference, the texts of referenced standard single values,
 * the item's own single values and its value ranges, with names localized. Values stay as raw
 * text; ValueConstraints.Read parses them later with a type-specific parser and resolves the
 * references against the standard variable's parsed single values. Each list stays null until its
 * first entry is added.
 */
using System.Collections.Generic;

namespace Iodd.Abstractions
{
    internal class StandardRecordItemReference
    {
        /// <summary>
        /// The constructor is private, so instances come only from Read, which fixes SubIndex and
        /// DefaultValue up front.
        /// </summary>
        private StandardRecordItemReference(byte subIndex, string defaultValue)
        {
            SubIndex = subIndex;
            DefaultValue = defaultValue;
        }

        internal static StandardRecordItemReference Read(IoLinkDeviceDescription ioLinkDeviceDescription, StdRecordItemRefT stdRecordItemRef, string languageId)
        {
            var discreteRecordItemDescription = new StandardRecordItemReference(stdRecordItemRef.SubIndex, stdRecordItemRef.DefaultValue);

            // Each source list may be null; the matching property then stays null instead of
            // becoming empty.
            if (stdRecordItemRef.StdSingleValueRefItems != null)
            {
                foreach (var stdSingleValueRef in stdRecordItemRef.StdSingleValueRefItems)
                {
                    discreteRecordItemDescription.AddStandardSingleValueReference(stdSingleValueRef.Value);
                }
            }
            if (stdRecordItemRef.SingleValueItems != null)
            {
                foreach (var singleValue in stdRecordItemRef.SingleValueItems)
                {
                    // The value is kept as unparsed text, and a missing name stays null instead of
                    // being looked up.
                    var singleValueText = new SingleValueText
                    {
                        Name = singleValue.Name != null ? ioLinkDeviceDescription.GetLocalizedText(singleValue.Name, languageId) : null,
                        ValueText = singleValue.Value,
                    };
                    discreteRecordItemDescription.AddSingleValue(singleValueText);
                }
            }
            if (stdRecordItemRef.ValueRangeItems != null)
            {
                foreach (var valueRange in stdRecordItemRef.ValueRangeItems)
                {
                    var valueRangeText = new ValueRangeText
                    {
                        Name = valueRange.Name != null ? ioLinkDeviceDescription.GetLocalizedText(valueRange.Name, languageId) : null,
                        LowerValueText = valueRange.LowerValue,
                        UpperValueText = valueRange.UpperValue,
                    };
                    discreteRecordItemDescription.AddValueRange(valueRangeText);
                }
            }
            return discreteRecordItemDescription;
        }

        /// <summary>
        /// The list is created on first use, so null means no references. A null value text throws
        /// ArgumentNullException and aborts Read.
        /// </summary>
        private void AddStandardSingleValueReference(string valueText)
        {
            if (valueText == null) { throw new System.ArgumentNullException(nameof(valueText)); }

            if (StandardSingleValueReferences == null)
            {
                StandardSingleValueReferences = new List<string>();
            }
            StandardSingleValueReferences.Add(valueText);
        }

        private void AddSingleValue(SingleValueText singleValueText)
        {
            if (singleValueText == null) { throw new System.ArgumentNullException(nameof(singleValueText)); }

            if (SingleValueTexts == null)
            {
                SingleValueTexts = new List<SingleValueText>();
            }
            SingleValueTexts.Add(singleValueText);
        }

        /// <summary>
        /// Same lazy creation and null check as the other add helpers, applied to ranges.
        /// </summary>
        private void AddValueRange(ValueRangeText valueRangeText)
        {
            if (valueRangeText == null) { throw new System.ArgumentNullException(nameof(valueRangeText)); }

            if (ValueRangeTexts == null)
            {
                ValueRangeTexts = new List<ValueRangeText>();
            }
            ValueRangeTexts.Add(valueRangeText);
        }

        internal string DefaultValue { get; private set; }
        internal byte SubIndex { get; private set; }
        public IList<string> StandardSingleValueReferences { get; private set; }
        public IList<SingleValueText> SingleValueTexts { get; private set; }
        public IList<ValueRangeText> ValueRangeTexts { get; private set; }
    }
    /// <summary>
    /// Holds a raw value text and its localized name until a parser turns them into a SingleValue.
    /// </summary>
    public class SingleValueText
    {
        public string ValueText { get; set; }
        public string Name { get; set; }
    }
    /// <summary>
    /// Holds range bounds as unparsed text; either bound is parsed later with the same parser.
    /// </summary>
    public class ValueRangeText
    {
        public string LowerValueText { get; set; }
        public string UpperValueText { get; set; }
        public string Name { get; set; }
    }
}
