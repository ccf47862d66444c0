using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.InterfaceEditor
{
	/// <summary>
	/// Offer a text document for interface objects
	/// </summary>
	internal class InterfaceTextDocumentProvider : ITextDocumentProvider
	{
		/// <summary>
		/// Offer a text document for interface objects.
		/// </summary>
		public TextDocument.ITextDocument GetTextDocument(IObject obj)
		{
			// Only an interface object whose Interface is a text var-decl object has a text
			// document. Anything else, including null, throws ArgumentException.
			IInterfaceObject interfaceObj = obj as IInterfaceObject;
			if (interfaceObj != null)
			{
				ITextVarDeclObject textVarDeclObj = interfaceObj.Interface as ITextVarDeclObject;
				if (textVarDeclObj != null)
					return textVarDeclObj.TextDocument;
			}

			throw new ArgumentException("Wrong type.");
		}
	}

}
