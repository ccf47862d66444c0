/*
 * Pairs an object address with a pattern string, and all three are kept as attributes. The index
 * is written as at least four uppercase hex digits and the subindex in decimal. This matches the
 * object value elements, so the same address text appears in both.
 */
using System;
using System.Globalization;

namespace ElviLia.Model
{
    public class LDAObjectValuePattern : LDAElement
    {
        public const string ObjectValuePatternElementName = "ObjectValuePattern";
        public const string IndexAttributeName = "Index";
        public const string SubIndexAttributeName = "SubIndex";
        public const string PatternAttributeName = "Pattern";

        public LDAObjectValuePattern(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            ElementName = ObjectValuePatternElementName;
        }

        public LDAObjectValuePattern(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        public int Index
        {
            get { return Int32.Parse(GetAttribute(IndexAttributeName), NumberStyles.HexNumber, CultureInfo.InvariantCulture); }
            set { SetAttribute(IndexAttributeName, value.ToString("X4", CultureInfo.InvariantCulture)); }
        }

        public int SubIndex
        {
            // A missing or non-decimal subindex makes the getter throw.
            get { return Int32.Parse(GetAttribute(SubIndexAttributeName), CultureInfo.InvariantCulture); }
            set { SetAttribute(SubIndexAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }

        public string Pattern
        {
            // The pattern is stored and returned as given; nothing here checks or interprets it.
            get { return GetAttribute(PatternAttributeName); }
            set { SetAttribute(PatternAttributeName, value); }
        }
    }
}
