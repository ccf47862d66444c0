using System;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// What an HTML5 control's texts are looked up for: its company, version and name, read from the element id the
    /// control's description gives its type nodes ("Company|Version|Name"). Written from its caller (the localized
    /// properties of the visual repository); the repository's localization helper finds the control by them.
    /// </summary>
    internal sealed class Html5ControlLocalizationContext : IHtml5ControlLocalizationContext
    {
        internal Html5ControlLocalizationContext(string stElementId)
        {
            string[] parts = (stElementId ?? String.Empty).Split('|');
            Company = parts.Length > 0 ? parts[0] : String.Empty;
            Version = parts.Length > 1 ? parts[1] : String.Empty;
            ElementName = parts.Length > 2 ? parts[2] : String.Empty;
        }

        public string Company { get; private set; }

        public string Version { get; private set; }

        public string ElementName { get; private set; }
    }
}
