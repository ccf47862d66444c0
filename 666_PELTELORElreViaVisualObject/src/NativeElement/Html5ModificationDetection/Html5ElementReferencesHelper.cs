// Written from its callers (in no part): the build's HTML5 control modification detection and the web visualization's
// extensions download keep the accepted hashes of the HTML5 controls a project uses in the project's control
// references (the repository's references provider); this helper loads them once, finds or creates the reference of
// an installed control (by name and company, as the visual editor records it) and saves them back.
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;

namespace PELTELOR.ElreVia.VisualObject.NativeElement.Html5ModificationDetection
{
    internal class Html5ElementReferencesHelper
    {
        private readonly int _projectHandle;
        private readonly IHtml5ControlReferencesProvider _provider;
        private IHtml5ControlReferences _references;

        internal Html5ElementReferencesHelper(int projectHandle)
        {
            _projectHandle = projectHandle;
            _provider = APEnvironment.CreateHtml5ControlReferencesProvider();
        }

        private IHtml5ControlReferences References
        {
            get
            {
                if (_references == null)
                    _references = _provider.LoadFromProject(_projectHandle);
                return _references;
            }
        }

        /// <summary>The stored reference of the control, or null where the project has none yet.</summary>
        internal IHtml5ControlReference FindReference(Html5InstalledElem elem)
        {
            Debug.Assert(elem != null, "elem != null");
            return References.FindReference(elem.ElementIdentification.Name, elem.Html5VisualElementIdentification.Company);
        }

        internal IHtml5ControlReference AssureExistsReference(Html5InstalledElem elem)
        {
            IHtml5ControlReference reference = FindReference(elem);
            if (reference == null)
            {
                reference = References.CreateReference(elem.ElementIdentification.Name, elem.Html5VisualElementIdentification.Company);
                References.AddReference(reference);
            }
            return reference;
        }

        internal void Save()
        {
            if (_references != null)
                _provider.SaveToProject(_projectHandle, _references);
        }
    }
}
