using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// Factory to create object editors
	/// </summary>
	[TypeGuid("{5FFE1E38-5739-43c4-A309-108A1A1DC4BF}")]
	public class SymbolConfigEditorFactory : IModelessEditorViewFactory, IEditorViewFactory
	{
		#region IEditorViewFactory Members

		/// <summary>
		/// Creates the editor
		/// </summary>
		/// <see cref="IEditorViewFactory.Create"/>
		public IEditorView Create()
		{
			// Each call returns a new editor, so open editors share no view state through this
			// factory.
			return new SymbolConfigEditor();
		}

		/// <summary>
		/// Name of editor to create.
		/// Implements <see cref="IEditorViewFactory.Name"/>.
		/// </summary>
		public String Name { get { return Strings.SymbolConfigEditor_Name; } }


		/// <summary>
		/// Short description of editor to create.
		/// Implements <see cref="IEditorViewFactory.Description"/>.
		/// </summary>
		public String Description { get { return Strings.SymbolConfigEditor_Description; } }


		/// <summary>
		/// Small icon of the editor.
		/// Implements <see cref="IEditorViewFactory.SmallIcon"/>.
		/// </summary>
		public Icon SmallIcon { get { return CommonIcons.SmallSymbolConfigIcon; } }


		/// <summary>
		/// Large icon of the editor.
		/// Implements <see cref="IEditorViewFactory.LargeIcon"/>.
		/// </summary>
		public Icon LargeIcon { get { return CommonIcons.LargeSymbolConfigIcon; } }

		/// <summary>
		/// Tests if editor accepts the type of object given.
		/// Is true if object accepts ISymbolConfigObject
		/// </summary>
		/// <param name="objectType">System type of object</param>
		/// <param name="embeddedObjectTypes">unused</param>
		/// <returns>True if editor accepts a certain type of object</returns>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Accepts ISymbolConfigObject itself and any type implementing it; a null objectType
			// gives false. The embedded types do not affect the result.
			return typeof(ISymbolConfigObject).IsAssignableFrom(objectType);
		}


		#endregion
	}
}
