/*
 * Holds an immutable text entry made of a language's own text and an optional base text, and
 * asserts that at least one of them is non-null. Empty looks only at the own text, CompletelyEmpty
 * looks at both, and EffectiveText prefers the own text over the base. Because EffectiveText tests
 * for null rather than emptiness, ("", "Base") is Empty yet its EffectiveText is "".
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    [DebuggerDisplay("Text: {_text}, Base: {_optBaseText}")]
    public class LocalizationTextEntry
    {
        private readonly string _text;

        private readonly string _optBaseText;


        public LocalizationTextEntry(string text, string optBaseText = null)
        {
            Debug.Assert(text != null || optBaseText != null, "text != null || optBaseText != null");

            _text = text;
            _optBaseText = optBaseText;
        }


        /// <summary>
        /// Builds a new array holding the same entry objects. The entries have readonly fields, so
        /// callers can change the array without affecting src.
        /// </summary>
        public static LocalizationTextEntry[] CloneArray(LocalizationTextEntry[] src)
        {
            Debug.Assert(src != null, "src != null");

            LocalizationTextEntry[] clones = new LocalizationTextEntry[src.Length];
            for (int i = 0; i < src.Length; i++)
            {
                clones[i] = src[i];
            }
            return clones;
        }

        /// <summary>
        /// Drops the base text. An own text of null or "" becomes an entry with "", and any other
        /// text is copied into a new entry with no base.
        /// </summary>
        public static LocalizationTextEntry FromTextOrEmpty(LocalizationTextEntry src)
        {
            Debug.Assert(src != null, "LocalizationTextEntry");

            if (src.Empty)
                return CreateEmpty();
            else
                return new LocalizationTextEntry(src.Text);
        }

        internal bool CompletelyEmpty
        {
            get 
            {
                return String.IsNullOrEmpty(_text) && String.IsNullOrEmpty(_optBaseText);
            }
        }


        public bool Empty
        {
            get 
            {
                return String.IsNullOrEmpty(_text);
            }
        }


        internal bool BaseEmpty
        {
            get
            {
                return String.IsNullOrEmpty(_optBaseText);
            }
        }


        /// <summary>
        /// Uses "" instead of null, which satisfies the constructor's assertion and keeps Text
        /// non-null.
        /// </summary>
        internal static LocalizationTextEntry CreateEmpty()
        {
            return new LocalizationTextEntry(String.Empty);
        }

        /// <summary>
        /// Each element is a separate instance. A count of 0 gives an empty array, and a negative
        /// count throws OverflowException at the allocation.
        /// </summary>
        internal static LocalizationTextEntry[] CreateArrayOfEmptyEntries(int count)
        {
            LocalizationTextEntry[] entries = new LocalizationTextEntry[count];
            for (int i = 0; i < count; i++)
            {
                entries[i] = CreateEmpty();
            }
            return entries;
        }


        internal string BaseText
        {
            get
            {
                return _optBaseText;
            }
        }


        internal string EffectiveText
        {
            get
            {
                if (_text != null)
                    return Text;

                Debug.Assert(_optBaseText != null, "_optBaseText != null");
                return _optBaseText;

            }
        }


        public string Text
        {
            get
            {
                return _text;
            }
        }

    }
}
