using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using System;

namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
    /// <summary>
    /// Helper class to provide the text document.
    /// </summary>
    internal class STSnippetTextDocumentProvider : ITextDocumentProvider
    {
        /// <summary>
        /// Gets the text document for the given object
        /// </summary>
        public ITextDocument GetTextDocument(IObject obj)
        {
            // Only action objects whose implementation is structured text carry a text document.
            IActionObject action = obj as IActionObject;
            if (action != null)
            {
                ISTImplementationObject impl = action.Implementation as ISTImplementationObject;
                if (impl != null)
                {
                    return impl.TextDocument;
                }
            }

            // Reached for null, for non-action objects and for actions with a non-ST
            // implementation alike.
            throw new ArgumentException("Wrong type.");
        }
    }

}
