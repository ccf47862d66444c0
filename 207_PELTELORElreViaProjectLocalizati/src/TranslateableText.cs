/*
 * Holds a text together with a list of per-position texts for the ILocalizableText interface.
 * PositionTexts returns the inner list itself, so callers add to and edit it directly.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.ProjectLocalization
{
    [TypeGuid("{3FC810B0-1134-40E4-BFFE-1767A5AC4502}")]
    public class TranslateableText : ILocalizableText
    {
        private LList<string> _underlyingList = new LList<string>();

        public TranslateableText()
        {
        }

        public TranslateableText(string stText)
        {
            Text = stText;
        }

        public IList<string> PositionTexts
        {
            get { return _underlyingList; }
        }

        public string Text { get; set; }
    }
}
