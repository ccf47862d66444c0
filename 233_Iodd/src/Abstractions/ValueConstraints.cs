/*
 * Holds the allowed single values and value ranges of a variable or record item, parsed into typed
 * values by a parse delegate. One static path combines a standard variable or record item
 * reference with the already-parsed single values of the referenced standard variable, choosing
 * the parser from the described data type. The other path is an instance Read that appends a
 * DatatypeT's own items and tolerates parse failures. The copy constructor duplicates every entry,
 * so a copy can be changed without affecting the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Iodd.Abstractions
{
    /// <summary>
    /// Property type for value constraints. Concerns both simple Variables and RecordItems. Depending on the DataType of the parent Variable or RecordItem
    /// the type of the values of the property varies.
    /// </summary>
    public class ValueConstraints
    {
        internal ValueConstraints() { }

        // "Copy constructor"
        internal ValueConstraints(ValueConstraints original)
            : this()
        {
            // A null list in the original stays null; otherwise each entry is copied through its
            // own copy constructor, so neither the lists nor their elements are shared.
            if (original.SingleValues != null)
            {
                SingleValues = new List<SingleValue>();
                foreach (var singleValue in original.SingleValues)
                {
                    this.SingleValues.Add(new SingleValue(singleValue));
                }
            }

            if (original.ValueRanges != null)
            {
                ValueRanges = new List<ValueRange>();
                foreach (var valueRange in original.ValueRanges)
                {
                    this.ValueRanges.Add(new ValueRange(valueRange));
                }
            }
        }

        internal static ValueConstraints Read(StandardVariableReference standardVariableReference, VariableItemDescription standardVariableItemDescription)
        {
            // A missing reference gives null rather than an empty constraints object.
            if (standardVariableReference == null) { return null; }

            // The description's data type selects the parser. The referenced standard variable's
            // existing single values are passed so that standard single value references can be
            // resolved against them.
            if (standardVariableItemDescription.DataType == VariableItemDescription.VariableItemDataType.Boolean)
            {
                return Read(
                    standardVariableReference.StandardSingleValueReferences,
                    standardVariableReference.SingleValueTexts,
                    standardVariableReference.ValueRangeTexts,
                    standardVariableItemDescription.ValueConstraints?.SingleValues,
                    IoddVariableValueParsing.ParseBoolean);
            }

            if (standardVariableItemDescription.DataType == VariableItemDescription.VariableItemDataType.UInteger)
            {
                return Read(
                    standardVariableReference.StandardSingleValueReferences,
                    standardVariableReference.SingleValueTexts,
                    standardVariableReference.ValueRangeTexts,
                    standardVariableItemDescription.ValueConstraints?.SingleValues,
                    IoddVariableValueParsing.ParseUnsignedInteger);
            }

            if (standardVariableItemDescription.DataType == VariableItemDescription.VariableItemDataType.Integer)
            {
                return Read(
                    standardVariableReference.StandardSingleValueReferences,
                    standardVariableReference.SingleValueTexts,
                    standardVariableReference.ValueRangeTexts,
                    standardVariableItemDescription.ValueConstraints?.SingleValues,
                    IoddVariableValueParsing.ParseInteger);
            }

            if (standardVariableItemDescription.DataType == VariableItemDescription.VariableItemDataType.Float32)
            {
                return Read(
                    standardVariableReference.StandardSingleValueReferences,
                    standardVariableReference.SingleValueTexts,
                    standardVariableReference.ValueRangeTexts,
                    standardVariableItemDescription.ValueConstraints?.SingleValues,
                    IoddVariableValueParsing.ParseFloat32);
            }
            // Any other data type, for example a string type, yields null.
            return null;
        }

        internal static ValueConstraints Read(StandardRecordItemReference standardRecordItemReference, VariableItemDescription standardVariableItemDescription)
        {
            if (standardRecordItemReference == null) { return null; }

            if (standardVariableItemDescription.DataType == VariableItemDescription.VariableItemDataType.Boolean)
            {
                return Read(
                    standardRecordItemReference.StandardSingleValueReferences,
                    standardRecordItemReference.SingleValueTexts,
                    standardRecordItemReference.ValueRangeTexts,
                    standardVariableItemDescription.ValueConstraints?.SingleValues,
                    IoddVariableValueParsing.ParseBoolean);
            }

            if (standardVariableItemDescription.DataType == VariableItemDescription.VariableItemDataType.UInteger)
            {
                return Read(
                    standardRecordItemReference.StandardSingleValueReferences,
                    standardRecordItemReference.SingleValueTexts,
                    standardRecordItemReference.ValueRangeTexts,
                    standardVariableItemDescription.ValueConstraints?.SingleValues,
                    IoddVariableValueParsing.ParseUnsignedInteger);
            }

            if (standardVariableItemDescription.DataType == VariableItemDescription.VariableItemDataType.Integer)
            {
                return Read(
                    standardRecordItemReference.StandardSingleValueReferences,
                    standardRecordItemReference.SingleValueTexts,
                    standardRecordItemReference.ValueRangeTexts,
                    standardVariableItemDescription.ValueConstraints?.SingleValues,
                    IoddVariableValueParsing.ParseInteger);
            }

            if (standardVariableItemDescription.DataType == VariableItemDescription.VariableItemDataType.Float32)
            {
                return Read(
                    standardRecordItemReference.StandardSingleValueReferences,
                    standardRecordItemReference.SingleValueTexts,
                    standardRecordItemReference.ValueRangeTexts,
                    standardVariableItemDescription.ValueConstraints?.SingleValues,
                    IoddVariableValueParsing.ParseFloat32);
            }
            return null;
        }

        /// <summary>
        /// Builds a new instance. Resolved standard references come first, then the item's own
        /// single values, then its ranges, so SingleValues lists the referenced values before the
        /// local ones.
        /// </summary>
        static ValueConstraints Read<T>(IList<string> standardSingleValueReferenceList, IList<SingleValueText> singleValueTextList, IList<ValueRangeText> valueRangeTextList,
            IList<SingleValue> singleValueListOfReferencedStandardVariable, IoddVariableValueParsing.ParseValue<T> parseValue)
        {
            var valueConstraints = new ValueConstraints();
            // Resolving references needs both lists. If the referenced standard variable has no
            // single values, every reference is dropped.
            if (standardSingleValueReferenceList != null && singleValueListOfReferencedStandardVariable != null)
            {
                foreach (var standardSingleValueReference in standardSingleValueReferenceList)
                {
                    foreach (var singleValue in singleValueListOfReferencedStandardVariable)
                    {  
                        // The match is exact, case-sensitive string equality on the original text:
                        // reference "1" matches a value written "1" but not "01". The break keeps
                        // the first match, and a reference with no match adds nothing.
                        if (singleValue.OriginalValueText.Equals(standardSingleValueReference))
                        {
                            // The copy constructor takes over Name and Value into a separate
                            // object, so the referenced standard variable's entry is not shared.
                            valueConstraints.AddSingleValue(new SingleValue(singleValue));
                            break;
                        }
                    }
                }
            }
            if (singleValueTextList != null)
            {
                foreach (var singleValue in singleValueTextList)
                {
                    var singleValueElement = new SingleValue(singleValue.ValueText)
                    {
                        Name = singleValue.Name,
                        Value = parseValue(singleValue.ValueText),
                    };
                    valueConstraints.AddSingleValue(singleValueElement);
                }
            }
            if (valueRangeTextList != null)
            {
                foreach (var valueRange in valueRangeTextList)
                {
                    var valueRangeElement = new ValueRange
                    {
                        Name = valueRange.Name,
                        LowerValue = parseValue(valueRange.LowerValueText),
                        UpperValue = parseValue(valueRange.UpperValueText),
                    };
                    valueConstraints.AddValueRange(valueRangeElement);
                }
            }
            // An instance is always returned, with both lists null when no input produced an
            // entry.
            return valueConstraints;
        }

        /// <summary>
        /// Parse datatype and extract valid SingleValue and ValueRange objects
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>True if any single value or value range was found</returns>
        internal bool Read<T>(IoLinkDescriptionBase ioLinkDescriptionBase, DatatypeT datatype, IoddVariableValueParsing.ParseValue<T> parseValue, string languageId)
        {
            // Appends to this existing instance, so entries from earlier calls are kept.
            if (datatype == null) { return false; }

            // When the type has neither single values nor ranges, the method returns false without
            // creating any list.
            if ((datatype.SingleValueItems == null || !datatype.SingleValueItems.Any()) &&
                (datatype.ValueRangeItems == null || !datatype.ValueRangeItems.Any()))
            {
                return false;
            }

            if (datatype.SingleValueItems != null)
            {
                foreach (var singleValue in datatype.SingleValueItems)
                {
                    // A failed parse leaves Value null but keeps the entry with its original text,
                    // so one bad value does not stop the others.
                    object value = null;
                    try
                    {
                        value = parseValue(singleValue.Value);
                    }
                    catch { }

                    var singleValueElement = new SingleValue(singleValue.Value)
                    {
                        Name = singleValue.Name != null ? ioLinkDescriptionBase.GetLocalizedText(singleValue.Name, languageId) : null,
                        Value = value,
                    };
                    AddSingleValue(singleValueElement);
                }
            }
            if (datatype.ValueRangeItems != null)
            {
                foreach (var valueRange in datatype.ValueRangeItems)
                {
                    // Each bound is parsed separately, so a range can keep one parsed bound while
                    // the other stays null.
                    object lowerValue = null;
                    try
                    {
                        lowerValue = parseValue(valueRange.LowerValue);
                    }
                    catch { }

                    object upperValue = null;
                    try
                    {
                        upperValue = parseValue(valueRange.UpperValue);
                    }
                    catch { }

                    var valueRangeElement = new ValueRange
                    {
                        Name = valueRange.Name != null ? ioLinkDescriptionBase.GetLocalizedText(valueRange.Name, languageId) : null,
                        LowerValue = lowerValue,
                        UpperValue = upperValue,
                    };
                    AddValueRange(valueRangeElement);
                }
            }

            // Returns true whenever items were present, even if every parse failed.
            return true;
        }

        /// <summary>
        /// The list is created on the first entry, so null means no single values; a null argument
        /// throws ArgumentNullException.
        /// </summary>
        private void AddSingleValue(SingleValue singleValue)
        {
            if (singleValue == null) { throw new System.ArgumentNullException(nameof(singleValue)); }

            if (SingleValues == null)
            {
                SingleValues = new List<SingleValue>();
            }
            SingleValues.Add(singleValue);
        }

        private void AddValueRange(ValueRange valueRange)
        {
            if (valueRange == null) { throw new System.ArgumentNullException(nameof(valueRange)); }

            if (ValueRanges == null)
            {
                ValueRanges = new List<ValueRange>();
            }
            ValueRanges.Add(valueRange);
        }

        /// <summary>
        /// Stays null until the first single value is added; callers treat null as "no single
        /// values".
        /// </summary>
        public IList<SingleValue> SingleValues { get; private set; }

        /// <summary>
        /// Stays null until the first range is added.
        /// </summary>
        public IList<ValueRange> ValueRanges { get; private set; }
    }
}
