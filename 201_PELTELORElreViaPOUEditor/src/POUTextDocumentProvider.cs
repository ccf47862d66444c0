/*
 * Gives the IEC diff viewer the text document of a POU's declaration part. It returns the
 * TextDocument when the POU's interface is an ITextVarDeclObject. It throws ArgumentException for
 * an object that is not a POU, or for a POU whose interface is not textual.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.POUEditor
{
    internal class POUTextDocumentProvider : ITextDocumentProvider
    {
        public ITextDocument GetTextDocument(IObject obj)
        {
            IPOUObject pou = obj as IPOUObject;
            if(pou != null)
            {
                ITextVarDeclObject textVarDeclObject = pou.Interface as ITextVarDeclObject;
                if(textVarDeclObject != null)
                {
                    return textVarDeclObject.TextDocument;
                }
            }
            throw new ArgumentException("Wrong type.");
        }
    }
}
