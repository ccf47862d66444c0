/*
 * Maps a property object to the text document of its interface object, which must be a text
 * var-decl object. Any other object, or a property whose interface is not textual, raises
 * ArgumentException.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.PropertyEditor
{

	internal class PropertyTextDocumentProvider: ITextDocumentProvider
	{
		#region ITextDocumentProvider Members

		public ITextDocument GetTextDocument(IObject obj)
		{
			IPropertyObject iProperty=obj as IPropertyObject;
			if (iProperty!=null)
			{
				ITextVarDeclObject varDeclObject=iProperty.Interface as ITextVarDeclObject;
				if (varDeclObject!=null)
					return varDeclObject.TextDocument;
			}
			throw new ArgumentException("Wrong type.");
		}

		#endregion
	}

}
