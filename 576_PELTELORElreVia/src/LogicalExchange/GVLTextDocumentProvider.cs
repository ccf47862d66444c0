/*
 * Resolves the text document behind a logical GVL's declaration interface so the declaration
 * editor can work on its text. Any other object, or a GVL whose interface has no text form, raises
 * ArgumentException.
 */
using System;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.LogicalExchange
{
    class GVLTextDocumentProvider : PELTELOR.ElreVia.IECTextEditor.ITextDocumentProvider
    {
        #region ITextDocumentProvider Members

        public ITextDocument GetTextDocument( IObject obj )
        {
            ILogicalGVLObject gvl = obj as ILogicalGVLObject;

            if ( gvl != null )
            {
                ITextVarDeclObject itextInterface = gvl.Interface as ITextVarDeclObject;
                if ( itextInterface != null )
                {
                    return itextInterface.TextDocument;
                }
            }
            throw new ArgumentException( "Wrong type." );
        }

        #endregion
    }
}
