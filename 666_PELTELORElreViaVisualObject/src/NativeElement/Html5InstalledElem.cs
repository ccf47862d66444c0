/*
 * Pairs an installed element's general identification with its HTML5 identification and builds a
 * display name from them.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
    /// <summary>
    /// Bundles informations about an installed html5 element
    /// </summary>
    internal class Html5InstalledElem
    {
        private readonly IVisualElementIdentification _elemIdent;
        private readonly IHtml5VisualElementIdentification _html5Ident;

        /// <summary>
        /// Both identifications are required; the assertions check this only in debug builds.
        /// </summary>
        internal Html5InstalledElem(IVisualElementIdentification elemIdent, IHtml5VisualElementIdentification html5Ident)
        {
            Debug.Assert(elemIdent != null, "elemIdent != null");
            Debug.Assert(html5Ident != null, "html5Ident != null");

            this._elemIdent = elemIdent;
            this._html5Ident = html5Ident;
        }

        internal IVisualElementIdentification ElementIdentification
        {
            get { return _elemIdent; }
        }

        internal IHtml5VisualElementIdentification Html5VisualElementIdentification
        {
            get { return _html5Ident; }
        }

        internal string DisplayName
        {
            // Example: element name Meter and company Vendor give "Meter (Vendor)".
            get { return string.Format("{0} ({1})", _elemIdent.Name, _html5Ident.Company); }
        }
    }
}
