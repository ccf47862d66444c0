/*
 * Gathers, for one standard variable reference, its defaults and flags together with the raw texts
 * of referenced standard single values, its own single values and value ranges, and one nested
 * StandardRecordItemReference per record item reference. Names are localized with the given
 * language, but values stay unparsed until ValueConstraints.Read applies a parser chosen by the
 * variable's data type. Each list property stays null when its source has no entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Iodd.Abstractions
{
    internal class StandardVariableReference
    {
        /// <summary>
        /// The nullable flags keep null when the IODD omits them, so "not stated" stays distinct
        /// from false or zero.
        /// </summary>
        private StandardVariableReference(string id, string defaultValue, bool? excludedFromDataStorage, byte? fixedLengthRestriction)
        {
            Id = id;
            DefaultValue = defaultValue;
            ExcludedFromDataStorage = excludedFromDataStorage;
            FixedLengthRestriction = fixedLengthRestriction;
        }

        internal static StandardVariableReference Read(IoLinkDeviceDescription ioLinkDeviceDescription, StdVariableRefT stdVariableRef, string languageId)
        {
            var stdVariableDescription = new StandardVariableReference(stdVariableRef.Id, stdVariableRef.DefaultValue, stdVariableRef.ExcludedFromDataStorage, stdVariableRef.FixedLengthRestriction);

            // Standard single value references are kept as their value texts; they are matched
            // later against the referenced standard variable's parsed single values.
            if (stdVariableRef.StdSingleValueRefItems != null)
            {
                foreach (var stdSingleValueRef in stdVariableRef.StdSingleValueRefItems)
                {
                    stdVariableDescription.AddStandardSingleValueReference(stdSingleValueRef.Value);
                }
            }
            if (stdVariableRef.SingleValueItems != null)
            {
                foreach (var singleValue in stdVariableRef.SingleValueItems)
                {
                    // A missing name stays null rather than being localized, and the value text is
                    // stored without parsing.
                    var singleValueText = new SingleValueText
                    {
                        Name = singleValue.Name != null ? ioLinkDeviceDescription.GetLocalizedText(singleValue.Name, languageId) : null,
                        ValueText = singleValue.Value,
                    };
                    stdVariableDescription.AddSingleValue(singleValueText);
                }
            }
            if (stdVariableRef.ValueRangeItems != null)
            {
                foreach (var valueRange in stdVariableRef.ValueRangeItems)
                {
                    // Both bounds are kept as text; a missing range name stays null.
                    var valueRangeText = new ValueRangeText
                    {
                        Name = valueRange.Name != null ? ioLinkDeviceDescription.GetLocalizedText(valueRange.Name, languageId) : null,
                        LowerValueText = valueRange.LowerValue,
                        UpperValueText = valueRange.UpperValue,
                    };
                    stdVariableDescription.AddValueRange(valueRangeText);
                }
            }
            // The record item list is created only when at least one item exists, so an absent
            // source and an empty source both leave it null.
            if (stdVariableRef.StdRecordItemRefItems != null && stdVariableRef.StdRecordItemRefItems.Any())
            {
                stdVariableDescription.StandardRecordItemReferences = new List<StandardRecordItemReference>();
                foreach (var discreteRecordItemDescription in stdVariableRef.StdRecordItemRefItems)
                {
                    // Each nested reference is read with the same device description and language,
                    // so its names localize the same way as the variable's.
                    var stdRecordItemReference = StandardRecordItemReference.Read(ioLinkDeviceDescription, discreteRecordItemDescription, languageId);
                    stdVariableDescription.StandardRecordItemReferences.Add(stdRecordItemReference);
                }
            }
            return stdVariableDescription;
        }

        /// <summary>
        /// The list is created on first use; a null value text throws ArgumentNullException and
        /// stops Read.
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
        internal bool? ExcludedFromDataStorage { get; private set; }
        internal byte? FixedLengthRestriction { get; private set; }
        internal string Id { get; private set; }
        internal IList<StandardRecordItemReference> StandardRecordItemReferences { get; private set; }
        public IList<string> StandardSingleValueReferences { get; private set; }
        public IList<SingleValueText> SingleValueTexts { get; private set; }
        public IList<ValueRangeText> ValueRangeTexts { get; private set; }
    }
}
