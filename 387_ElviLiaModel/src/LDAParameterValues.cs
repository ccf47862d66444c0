/*
 * Models a list of parameter values whose children are code values, object values, download
 * commands and properties, plus a default value type attribute. When XML is read, CreateChild maps
 * these four tag names to typed classes, and the generic CreateChild<T> of the base accepts the
 * same four types. Lookups scan the child list linearly and return the first match, so with
 * duplicate addresses the earlier entry wins. SortChildElements reorders the shared list with a
 * comparer that puts code values before object values and orders each group by address.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElviLia.Model
{
    public class LDAParameterValues : LDAElement
    {
        public const string ParameterValuesElementName = "ParameterValues";
        public const string DefaultValueTypeAttributeName = "DefaultValueType"; // Engineering / Device

        /// <summary>
        /// These equal the enum member names, so values set from these constants parse back in
        /// GetDefaultValueType.
        /// </summary>
        public const string ValueTypeEngineering = "Engineering";
        public const string ValueTypeDevice = "Device";

        public LDAParameterValues(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            ElementName = ParameterValuesElementName;
        }

        public LDAParameterValues(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LDACodeValue) ||
                typeOfChild == typeof(LDAObjectValue) ||
                typeOfChild == typeof(LDADownloadCommand) ||
                typeOfChild == typeof(LDAProperty))
            {
                return true;
            }
            return false;
        }

        internal override LDAElement CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case LDACodeValue.CodeValueElementName:
                    return new LDACodeValue(this);

                case LDAObjectValue.ObjectValueElementName:
                    return new LDAObjectValue(this);

                case LDAProperty.PropertyElementName:
                    return new LDAProperty(this);

                case LDADownloadCommand.DownloadCommandElementName:
                    return new LDADownloadCommand(this);

                default:
                    return base.CreateChild(childElementName);
            }
        }

        public void SortChildElements()
        {
            // List.Sort is not stable, so download commands, properties and plain elements, which
            // all compare as equal, may change their relative order after sorting.
            LDAParameterValuesChildElementComparer comparer = new LDAParameterValuesChildElementComparer();
            // An object value with a missing or malformed Index or SubIndex makes a comparison
            // throw, which aborts the sort.
            childListVar.Sort(comparer);
        }

        /// <summary>
        /// Returns null when no code value matches the pair.
        /// </summary>
        public LDACodeValue GetCodeValue(int code, int subCode)
        {
            foreach (LDAElement child in this.ChildList)
            {
                LDACodeValue codeValue = child as LDACodeValue;
                if (codeValue != null && codeValue.Code == code && codeValue.SubCode == subCode)
                {
                    return codeValue;
                }
            }

            return null;
        }

        public LDAObjectValue GetObjectValue(int index, int subIndex)
        {
            foreach (LDAElement child in this.ChildList)
            {
                LDAObjectValue objectValue = child as LDAObjectValue;
                // Index and SubIndex are parsed from their attributes on every check, so each
                // lookup parses each object value it scans.
                if (objectValue != null && objectValue.Index == index && objectValue.SubIndex == subIndex)
                {
                    return objectValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same mapping as GetValueType on a single value: only an exact "Engineering" or
        /// "Device" counts, and a missing, empty or other text gives Undefined.
        /// </summary>
        public LDAParameterValueBase.ParameterValueType GetDefaultValueType()
        {
            string type = DefaultValueType;
            if (!string.IsNullOrEmpty(type))
            {
                if (type.Equals(LDAParameterValueBase.ParameterValueType.Engineering.ToString()))
                {
                    return LDAParameterValueBase.ParameterValueType.Engineering;
                }
                else if (type.Equals(LDAParameterValueBase.ParameterValueType.Device.ToString()))
                {
                    return LDAParameterValueBase.ParameterValueType.Device;
                }
            }

            return LDAParameterValueBase.ParameterValueType.Undefined;
        }

        /// <summary>
        /// Each of these collection properties builds a new list on every access; changing that
        /// list does not change the children.
        /// </summary>
        public ICollection<LDAProperty> Properties
        {
            get { return ChildList.OfType<LDAProperty>().ToList(); }
        }

        public ICollection<LDADownloadCommand> DownloadCommands
        {
            get { return ChildList.OfType<LDADownloadCommand>().ToList(); }
        }

        public ICollection<LDACodeValue> CodeValues
        {
            get { return ChildList.OfType<LDACodeValue>().ToList(); }
        }

        public ICollection<LDAObjectValue> ObjectValues
        {
            get { return ChildList.OfType<LDAObjectValue>().ToList(); }
        }

        public string DefaultValueType
        {
            get { return GetAttributeValue(DefaultValueTypeAttributeName); }
            set { SetAttribute(DefaultValueTypeAttributeName, value); }
        }

        public bool HasCodeValues
        {
            // Builds the full list only to count it.
            get { return CodeValues.Count > 0; }
        }

        public bool HasObjectValues
        {
            get { return ObjectValues.Count > 0; }
        }

        internal class LDAParameterValuesChildElementComparer : IComparer<LDAElement>
        {
            /// <summary>
            /// Ranks 0, 1 and 2 put code values first, object values second and everything else
            /// last. A list of object 0x2000, a property and a code value sorts as the code value,
            /// object 0x2000, then the property.
            /// </summary>
            private static int GetRank(LDAElement element)
            {
                if (element is LDACodeValue)
                {
                    return 0;
                }
                if (element is LDAObjectValue)
                {
                    return 1;
                }
                return 2;
            }

            /// <summary>
            /// Code values sort before object values. Each group sorts by code or index, then by
            /// subcode or subindex. Other elements sort after both groups and compare as 0 among themselves.
            /// </summary>
            public int Compare(LDAElement x, LDAElement y)
            {
                int rankX = GetRank(x);
                int rankY = GetRank(y);
                if (rankX != rankY)
                {
                    return rankX.CompareTo(rankY);
                }

                // Both elements have the same rank from here on, so they are both code values,
                // both object values or both other elements.
                LDAParameterValueBase valueX = x as LDAParameterValueBase;
                LDAParameterValueBase valueY = y as LDAParameterValueBase;

                if (valueX is LDACodeValue)
                {
                    if (valueY is LDACodeValue)
                    {
                        LDACodeValue codeValueX = valueX as LDACodeValue;
                        LDACodeValue codeValueY = valueY as LDACodeValue;
                        // The code decides first; the subcode only breaks ties.
                        if (codeValueX.Code != codeValueY.Code)
                        {
                            return codeValueX.Code.CompareTo(codeValueY.Code);
                        }
                        return codeValueX.SubCode.CompareTo(codeValueY.SubCode);
                    }
                    else if (valueY is LDAObjectValue)
                    {
                        return -1;
                    }
                }
                else if (valueX is LDAObjectValue)
                {
                    if (valueY is LDAObjectValue)
                    {
                        LDAObjectValue objValueX = valueX as LDAObjectValue;
                        LDAObjectValue objValueY = valueY as LDAObjectValue;
                        // Indices compare as parsed integers and not as hex text, so 0x1000 sorts
                        // before 0x2000:0, and 0x2000:2 sorts before 0x2000:10.
                        if (objValueX.Index != objValueY.Index)
                        {
                            return objValueX.Index.CompareTo(objValueY.Index);
                        }
                        return objValueX.SubIndex.CompareTo(objValueY.SubIndex);
                    }
                    else if (valueY is LDACodeValue)
                    {
                        return 1;
                    }
                }

                // Reached for two elements of rank 2, which therefore have no defined order
                // between them.
                return 0;
            }
        }
    }
}
