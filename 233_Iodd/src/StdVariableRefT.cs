/*
 * Standard variable reference: extends the shared reference base with an id, two optional
 * attributes and nested record item references. Both child creation and the allowed-type check
 * handle StdRecordItemRef first and then defer to the base, so this element accepts record item
 * refs as well as the base's value constraints.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Iodd
{
    public class StdVariableRefT : StdDataItemRefT
    {
        public const string ConstStdVariableRef = "StdVariableRef";
        public const string ConstId = "id";
        public const string ConstFixedLengthRestriction = "fixedLengthRestriction";
        public const string ConstExcludedFromDataStorage = "excludedFromDataStorage";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Adds StdRecordItemRefT to the three types the base accepts.
            return typeOfChild == typeof(StdRecordItemRefT) || base.IsAllowedChildType(typeOfChild);
        }

        public StdVariableRefT(ElementT parentElement) : base(parentElement)
        {
        }

        internal override ElementT CreateChild(string childElementName)
        {
            ElementT newElement;
            switch (childElementName)
            {
                case "StdRecordItemRef":
                    newElement = new StdRecordItemRefT(this);
                    break;
                default:
                    newElement = base.CreateChild(childElementName);
                    break;
            }

            return newElement;
        }

        public override string ElementName => _elementName ?? ConstStdVariableRef;

        public string Id
        {
            get => (GetAttributeValue(ConstId));
            set => AddAttribute(ConstId, value);
        }

        /// <summary>
        /// Unlike the non-nullable byte properties elsewhere, absence shows as null rather than 0,
        /// so callers can tell an unset restriction from an explicit 0.
        /// </summary>
        public byte? FixedLengthRestriction
        {
            get
            {
                var stringResult = GetAttributeValue(ConstFixedLengthRestriction);
                return stringResult != null ? byte.Parse(stringResult) : (byte?)null;
            }
            set => AddAttribute(ConstFixedLengthRestriction, value?.ToString(CultureInfo.InvariantCulture));
        }

        public bool? ExcludedFromDataStorage
        {
            get
            {
                var stringResult = GetAttributeValue(ConstExcludedFromDataStorage);
                // A missing attribute gives null; bool.Parse ignores case but throws on "1" or
                // "0".
                return stringResult != null ? bool.Parse(stringResult) : (bool?)null;
            }
            // A null value is handed to AddAttribute as null; otherwise the flag is written as
            // lowercase "true" or "false".
            set => AddAttribute(ConstExcludedFromDataStorage, value.HasValue ? (value.Value ? "true" : "false") : null);
        }

        public IEnumerable<StdRecordItemRefT> StdRecordItemRefItems => GetChildren<StdRecordItemRefT>();
    }
}
