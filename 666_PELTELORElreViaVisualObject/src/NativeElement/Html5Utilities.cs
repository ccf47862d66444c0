using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
    /// <summary>
    /// Helper to deal with html5 native elements.
    /// </summary>
    internal static class Html5Utilities
    {
        /// <summary>
        /// Tries to find an installed html5 native element described through the given <paramref name="typeName"/>.
        /// </summary>
        /// <param name="projectHandle">Handle to the project referencing the native element library</param>
        /// <param name="typeName">
        /// <i>TypeName</i> of the vis element to search as in the <i>DescriptionTree</i>.
        /// </param>
        /// <returns>Reference to one installed element if found, otherwise <c>null</c>.</returns>
        internal static Html5InstalledElem GetInstalledElement(int projectHandle, string typeName)
        {
            // The typeName is the element's type name as it appears in its description tree, and
            // the lookup searches the installed elements.
            IVisualElementIdentification elemIdent = APEnvironment.VisualElementRepository.FindInstalledElement(typeName);

            // An installed element that is not an HTML5 element gives null, just as a missing one
            // does.
            if (elemIdent is IHtml5VisualElementIdentification html5Ident)
            {
                return new Html5InstalledElem(elemIdent, html5Ident);
            }

            return null;
        }
    }
}
