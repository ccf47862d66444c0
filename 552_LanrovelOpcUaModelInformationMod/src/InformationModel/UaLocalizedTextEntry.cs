/*
 * One locale and text pair, compared by value. CompareTo orders by Locale and then by Text, both
 * ordinal, and Equals checks the same two fields.
 */
using System;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public class UaLocalizedTextEntry : UaItemModel, IComparable<UaLocalizedTextEntry>
    {
        public string Locale { get; set; }
        public string Text { get; set; }

        public int CompareTo(UaLocalizedTextEntry other)
        {
            // The same instance compares as equal without looking at any field.
            if (ReferenceEquals(this, other))
            {
                return 0;
            }

            // A null other sorts before this entry.
            if (other == null)
            {
                return 1;
            }

            // An ordinal compare ranks null below any string, so an entry with no locale sorts
            // first. For example, a null locale against "en" gives a negative result and Text is
            // never compared.
            var result = string.Compare(Locale, other.Locale, StringComparison.Ordinal);
            return result == 0
                ? string.Compare(Text, other.Text, StringComparison.Ordinal)
                : result;
        }

        public override bool Equals(object obj)
        {
            var compare = obj as UaLocalizedTextEntry;
            if (compare == null)
            {
                return false;
            }

            // The string operators treat two null locales or two null texts as equal.
            if (compare.Locale != Locale)
            {
                return false;
            }

            if (compare.Text != Text)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // The hash depends only on Locale and Text, matching Equals, so equal entries
            // hash the same.
            var result = 0;
            if (Locale != null)
            {
                result ^= Locale.GetHashCode();
            }

            if (Text != null)
            {
                result ^= Text.GetHashCode();
            }

            return result;
        }
    }
}
