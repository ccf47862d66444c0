using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Checks the elements of a login visualization (the page the web visualization shows before login, rendered
    /// offline into a paint buffer by WebvisuFileAccessProtection), and provides the supported element list of the
    /// login visualization control (IElementsForLoginVisu, asked for by the visual editor).
    /// Written from its callers (VisualObjectEventWatcher, WebvisuFileAccessProtection, CodeGenerationVisuLogin).
    /// No file gives the list of element types that the login page allows, the names of its placeholders, its URL
    /// text or where its default language is kept: the checks of LoginVisuPlaceHDuplicate, LoginVisuPlaceHNotAllowed,
    /// LoginVisuMissingPlaceholders, LoginVisuURLTextMissing, LoginVisuDefLangDuplicate and LoginVisuVariables (no
    /// file says how an element's variables are read here) are left out; what is checked is that each element is
    /// one of the installed element types.
    /// </summary>
    // No file gives this class's type guid: a new one.
    [TypeGuid("{6B0C2D4E-5F1A-4C3B-9E7D-2A8F1B3C4D5E}")]
    public class CheckElementsForLoginVisu : IElementsForLoginVisu
    {
        /// <summary>One finding of the check: an error, or a warning if Warning is set, at an element's position.</summary>
        public class LoginVisuError
        {
            public LoginVisuError(string stText, bool bWarning, IVisualSourcePosition position)
            {
                Text = stText;
                Warning = bWarning;
                Position = position;
            }

            public string Text { get; private set; }

            public bool Warning { get; private set; }

            public IVisualSourcePosition Position { get; private set; }
        }

        /// <summary>
        /// An element type is supported where the element repository has it installed; no file gives a narrower
        /// list for the login visualization control.
        /// </summary>
        public bool IsSupportedElementByTypeName(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
                return false;
            var repository = APEnvironment.VisualElementRepository;
            return repository == null || repository.FindInstalledElement(typeName) != null;
        }

        /// <summary>
        /// Yields the login visualization's findings: an error for each element whose type is not supported.
        /// </summary>
        public IEnumerable<LoginVisuError> CheckElements(IVisualObject visualObject)
        {
            if (visualObject == null || visualObject.VisualElemList == null)
                yield break;

            FlatVisualElementList elements = new FlatVisualElementList(visualObject.VisualElemList);
            foreach (FlatVisualElementEntry entry in elements)
            {
                IVisualElem elem = entry.Element;
                if (elem == null)
                    continue;
                IVisualSourcePosition position = VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID);
                if (!IsSupportedElementByTypeName(elem.TypeName))
                {
                    yield return new LoginVisuError(string.Format("{0} {1}: {2}", Strings.LoginVisuElement, elem.ElementName, Strings.LoginVisuNotAllowed), false, position);
                }
            }
        }

        /// <summary>
        /// The login visualization's default language. No file says where it is kept (the web client's settings
        /// name none): null is returned, and false.
        /// </summary>
        public bool GetDefaultLanguage(IVisualObject visualObject, out string stDefaultLanguage)
        {
            stDefaultLanguage = null;
            return false;
        }
    }
}
