/*
 * Maps between the editor's choice lists and style entry types or attribute strings. The
 * special-type helper converts the three arbitrary-value entry types to and from the indexes of
 * the Type column's choices. The attributes helper edits comma-separated attribute strings, for
 * example toggling "hide" from the Attributes column's index or reading a displayAfter attribute.
 */
using PELTELOR.ElreVia.VisualStyles.Resources;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    internal static class SpecialTypeStyleEntriesHelper
    {
        /// <summary>
        /// The positions 0 to 2 are the indexes that IndexFromType and TypeFromIndex use.
        /// </summary>
        internal static readonly string[] TYPE_VALUES = { "DINT", "UDINT", "STRING" };
        /// <summary>
        /// Special is not listed here, so IsSpecialType(Special) returns false.
        /// </summary>
        internal static VisualizationStyleEntryType[] SPECIAL_TYPES 
            = new []{VisualizationStyleEntryType.Integer, VisualizationStyleEntryType.CssString, VisualizationStyleEntryType.Hash};


        internal static bool IsSpecialType(VisualizationStyleEntryType type)
        {
            return Array.IndexOf(SPECIAL_TYPES, type) >= 0;
        }

        /// <summary>
        /// Integer maps to 0, Hash to 1 and CssString to 2, and TypeFromIndex below is the exact
        /// inverse. Any other type raises InvalidOperationException.
        /// </summary>
        internal static int IndexFromType(VisualizationStyleEntryType type)
        {
            switch (type)
            {
                case VisualizationStyleEntryType.Integer:
                    return 0;
                case VisualizationStyleEntryType.Hash:
                    return 1;
                case VisualizationStyleEntryType.CssString:
                    return 2;
                default:
                    throw new InvalidOperationException("Cannot map type " + type.ToString() + " to an explicit type");
            }
        }

        internal static VisualizationStyleEntryType TypeFromIndex(int iIndex)
        {
            switch (iIndex)
            {
                case 0:
                    return VisualizationStyleEntryType.Integer;
                case 1:
                    return VisualizationStyleEntryType.Hash;
                case 2:
                    return VisualizationStyleEntryType.CssString;
                default:
                    throw new InvalidOperationException("Cannot map type " + iIndex.ToString() + " to an explicit type");
            }
        }
    }

    internal static class StyleAttributesHelper
    {
        /// <summary>
        /// Index 0 is the empty choice and index 1 is "hide", which matches
        /// AttributeValuesFromHideControlIndex.
        /// </summary>
        internal static readonly string[] VALUES = {String.Empty, "hide"};

        internal static string AttributeValuesFromHideControlIndex(int index, string old)
        {
            // Index 1 removes one "hide" and appends it again, so "hide,a" becomes "a,hide". Every
            // other index only removes it.
            if (index == 1)
            {
                old = RemoveAttribute(old, "hide");
                return AddAttribute(old, "hide");
            }
            else
            {
                return RemoveAttribute(old, "hide");
            }
        }

        internal static int HideControlValueFromAttributes(string value)
        {
            foreach (string stAttr in SplitAttributes(value))
            {
                if (stAttr == "hide")
                {
                    return 1;
                }
            }
            return 0;
        }

        internal static string AddAttribute(string oldAttr, string attr)
        {
            // The input must not be null, since it is split directly. Empty items are dropped, so
            // ",a,,b" plus "c" gives "a,b,c".
            List<string> list = SplitAttributes(oldAttr);
            list.Add(attr);
            return JoinAttributes(list);
        }

        internal static string RemoveAttribute(string oldAttr, string attr)
        {
            List<string> list = SplitAttributes(oldAttr);
            // List.Remove drops only the first occurrence, so "hide,hide" becomes "hide".
            list.Remove(attr);
            return JoinAttributes(list);
        }

        internal static bool ContainsDisplayAfterAttribute(string attr, out string name)
        {
            string dlg;
            return ContainsDisplayAfterAttribute(attr, out name, out dlg);
        }

        internal static bool ContainsDisplayAfterAttribute(string attr, out string name, out string completeAttribute)
        {
            const string prefixToBeFound = "displayAfter=";
            // Items are not trimmed, so " displayAfter=X" is not matched. For
            // "hide,displayAfter=Panel", name is "Panel" and completeAttribute is
            // "displayAfter=Panel".
            foreach (string token in attr.Split(new char[] { ',' }))
            {
                if (token.StartsWith(prefixToBeFound))
                {
                    name = token.Remove(0, prefixToBeFound.Length);
                    completeAttribute = token;
                    return true;
                }
            }
            name = null;
            completeAttribute = null;
            return false;
        }

        private static List<string> SplitAttributes(string attr)
        {
            return new List<string>(attr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private static string JoinAttributes(IEnumerable<string> attrs)
        {
            return String.Join(','.ToString(), attrs); 
        }
    }
}
