using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InterfaceObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.InterfaceEditor
{
	/// <summary>
	/// Factory for the interface view
	/// </summary>
	[TypeGuid("{8F11FA50-BFFD-4af8-BC5A-E2A93D28B3D2}")]
	public class InterfaceEditorFactory : IModelessEditorViewFactory
	{
		/// Part of IEditorViewFactory.
		/// <seealso cref="IEditorViewFactory"/>
		public IEditorView Create()
		{
			// Every call creates a new editor. The object to edit is bound afterwards through
			// SetObject.
			return new InterfaceEditor();
		}

		/// Part of IEditorViewFactory.
		/// <seealso cref="IEditorViewFactory"/>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// Accepts only interface objects with exactly one embedded object, and that object
			// must be a var-decl object. A null or differently sized embedded list is rejected
			// without throwing.
			return typeof(IInterfaceObject).IsAssignableFrom(objectItfType) && embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length == 1 && typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectItfTypes[0]);
		}

		/// Part of IEditorViewFactory.
		/// <seealso cref="IEditorViewFactory"/>
		public Icon LargeIcon
		{
			get
			{
				// The same icon is used for both sizes.
				return SmallIcon;
			}
		}

		/// Part of IEditorViewFactory.
		/// <seealso cref="IEditorViewFactory"/>
		public string Description
		{
			get
			{
				// Localized text is looked up in the resources keyed by the Strings type.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InterfaceEditorFactory_Description");
			}
		}

		/// Part of IEditorViewFactory.
		/// <seealso cref="IEditorViewFactory"/> 
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InterfaceEditorFactory_Name");
			}
		}

		/// Part of IEditorViewFactory.
		/// <seealso cref="IEditorViewFactory"/>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InterfaceEditor.Resources.InterfaceSmall.ico");
			}
		}

		/// <summary>
		/// Returns the type guid of this interface.
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the class's own TypeGuid attribute. Index 0 throws if the attribute is
				// removed.
				return ((TypeGuidAttribute)(typeof(InterfaceEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
			}
		}
	}
}
