using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.NVLEditor
{
	/// <summary>
	/// Supplies the text document of an NVL whose interface is a text declaration object. Any other
	/// object throws ArgumentException.
	/// </summary>
	internal class NVLTextDocumentProvider : ITextDocumentProvider
	{
		public ITextDocument GetTextDocument(IObject obj)
		{
			INVLObject nvlObj = obj as INVLObject;
			if (nvlObj != null)
			{
				ITextVarDeclObject textVarDeclObj = nvlObj.Interface as ITextVarDeclObject;
				if (textVarDeclObj != null)
				{
					return textVarDeclObj.TextDocument;
				}
			}
			throw new ArgumentException("Wrong type.");
		}
	}
}
