/*
 * Returns the ST text document behind an action object and throws ArgumentException("Wrong type.")
 * for anything else.
 */
using System;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.Breakpoints
{
    internal class STSnippetTextDocumentProvider : ITextDocumentProvider
    {
        public ITextDocument GetTextDocument(IObject obj)
        {
            // A null argument also fails this pattern test and gets the same exception.
            if (obj is not IActionObject actionObject)
            {
                throw new ArgumentException("Wrong type.");
            }

            if (actionObject.Implementation is ISTImplementationObject stImplementationObject)
            {
                return stImplementationObject.TextDocument;
            }

            throw new ArgumentException("Wrong type.");
        }
    }
}
