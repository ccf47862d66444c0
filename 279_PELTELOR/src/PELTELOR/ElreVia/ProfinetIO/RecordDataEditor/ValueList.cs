/*
 * Parses a space-separated list of single values and "min..max" ranges into typed items. The list
 * can then test membership, compare itself with another list item by item, print itself back in
 * the same syntax, and enumerate every value with an increment function supplied by the caller.
 * Items keep the order in which they appear in the text.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProfinetIO.VPanel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal class ValueList<T> where T: IConvertible
    {
        internal interface IValueListItem
        {
            bool Contains(T value);
            bool IsEqual(IValueListItem item);
        }

        private List<IValueListItem> items = new List<IValueListItem>();
        /// <summary>
        /// A range includes both ends. A value that is not IComparable is never contained.
        /// </summary>
        internal class ValueListRange : IValueListItem
        {
            internal T min;
            internal T max;

            public bool Contains(T value)
            {
                IComparable cmp = value as IComparable;
                if (cmp != null)
                {
                    if(cmp.CompareTo(this.min) >= 0 && cmp.CompareTo(this.max) <= 0)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// A range equals only another range whose min and max both compare equal. A single
            /// element with the same value does not count.
            /// </summary>
            public bool IsEqual(IValueListItem item)
            {
                ValueListRange other = item as ValueListRange;
                if (other != null)
                {
                    IComparable thismin = this.min as IComparable;
                    IComparable othermin = other.min as IComparable;
                    IComparable thismax = this.max as IComparable;
                    IComparable othermax = other.max as IComparable;
                    if (thismin != null && othermin != null)
                    {
                        return thismin.CompareTo(othermin) == 0 && thismax.CompareTo(othermax) == 0;
                    }
                }
                return false;
            }
        }

        internal class ValueListElement : IValueListItem
        {
            internal T value;

            /// <summary>
            /// Compares the stored value to the argument. A stored value that is not IComparable
            /// never matches.
            /// </summary>
            public bool Contains(T value)
            {
                IComparable cmpThis = this.value as IComparable;
                if (cmpThis != null)
                    return cmpThis.CompareTo(value) == 0;
                return false;
            }

            public bool IsEqual(IValueListItem item)
            {
                ValueListElement other = item as ValueListElement;
                if (other != null)
                {
                    IComparable cmpThis = this.value as IComparable;
                    IComparable cmpOther = other.value as IComparable;
                    if (cmpThis != null && cmpOther != null)
                    {
                        return cmpThis.CompareTo(cmpOther) == 0;
                    }
                }
                return false;
            }
        }

        internal List<IValueListItem> Items { get { return items; } }

        internal bool Empty { get { return items.Count == 0; } }

        /// <summary>
        /// Each token is converted with Convert.ChangeType in the invariant culture, so decimals
        /// always use a dot, as in "0.5..1.5".
        /// </summary>
        internal static ValueList<T> Create(string stValueList, TypeCode typeCode)
        {
            Converter<string, T> converter = new Converter<string,T>(
                txt => (T)Convert.ChangeType(txt, typeCode, CultureInfo.InvariantCulture));
            return Create(stValueList, converter);
        }

        /// <summary>
        /// Writes elements as their value and ranges as "min..max", separated by single spaces.
        /// This is the same syntax that GetItems reads.
        /// </summary>
        public override string ToString()
        {
            string txt = string.Empty;
            foreach (IValueListItem item in this.Items)
            {
                if (!string.IsNullOrEmpty(txt))
                    txt += " ";
                if (item is ValueListElement)
                {
                    ValueListElement elem = item as ValueListElement;
                    txt += elem.value.ToString();
                }
                else if (item is ValueListRange)
                {
                    ValueListRange range = item as ValueListRange;
                    txt += range.min.ToString();
                    txt += "..";
                    txt += range.max.ToString();
                }
            }
            return txt;
        }

        internal static ValueList<T> Create(string stValueList, Converter<string, T> converter)
        {
            List<IValueListItem> items = GetItems(stValueList, converter);
            ValueList<T> valueList = new ValueList<T>();
            valueList.items = items;
            return valueList;
        }

        /// <summary>
        /// Splits the text on single spaces. A null or empty string gives an empty list. A range
        /// whose conversion throws is skipped without error. A single element's conversion is not
        /// caught here, so its exception reaches the caller.
        /// </summary>
        protected static List<IValueListItem> GetItems(string stValueList, Converter<string, T> converter)
        {
            List<IValueListItem> items = new List<IValueListItem>();
            if (!string.IsNullOrEmpty(stValueList))
            {
                string[] comps = stValueList.Split(' ');
                foreach (string item in comps)
                {
                    if (item.Contains(".."))
                    {
                        string[] range = {".."};
                        string[] rng = item.Split(range, StringSplitOptions.None);
                        // Only a token with exactly one ".." becomes a range. A token such as
                        // "1..5..9" splits into three parts and is ignored.
                        if (rng.Length == 2)
                        {
                            ValueListRange r = new ValueListRange();
                            try
                            {
                                r.min = converter(rng[0]);
                                r.max = converter(rng[1]);
                                items.Add(r);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                    else
                    {
                        ValueListElement elem = new ValueListElement();
                        elem.value = converter(item);
                        items.Add(elem);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// True if any element or range covers the value. An empty list contains nothing.
        /// </summary>
        internal bool Contains(T value)
        {
            foreach (IValueListItem item in this.items)
            {
                if (item.Contains(value))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The comparison depends on order, so "1 2" and "2 1" count as different even though they
        /// hold the same values.
        /// </summary>
        internal bool IsEqual(ValueList<T> valueList)
        {
            if (this.Items.Count == valueList.Items.Count)
            {
                for (int i = 0; i < this.Items.Count; i++ )
				{
			        if (!((this.Items)[i]).IsEqual((valueList.Items)[i]))
                        return false;
				}
                return true;            
            }
            return false;
        }

        /// <summary>
        /// Values are produced lazily in list order. A range yields min, then keeps applying inc
        /// and yielding the result while the previous value is below max. With inc adding 1, the
        /// range 2..4 yields 2, 3 and 4.
        /// </summary>
        internal IEnumerable<T> GetValues(Increment<T> inc)
        {
            foreach (IValueListItem item in this.items)
            {
                if (item is ValueListElement)
                {
                    ValueListElement elem = item as ValueListElement;
                    yield return elem.value;
                }
                else
                {
                    ValueListRange range = item as ValueListRange;
                    yield return range.min;
                    IComparable cmp = range.min as IComparable;
                    while (cmp.CompareTo(range.max) < 0)
                    {
                        // inc must move the value toward max, or this loop never ends.
                        cmp = inc((T)cmp) as IComparable;
                        yield return (T)cmp;
                    }
                }
            }   
        }


    }
}
