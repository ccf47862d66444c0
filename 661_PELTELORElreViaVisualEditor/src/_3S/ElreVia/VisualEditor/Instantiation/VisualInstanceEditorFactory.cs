using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Instantiation
{
	///<summary>
	/// Defines a default <see cref="VisualInstanceEditorFactory"/>.
	///</summary>
	[TypeGuid("{561EC0CC-BAB9-49E0-8FF0-7FCDF243350B}")]
	public class VisualInstanceEditorFactory : IModalEditorViewFactory
	{
		#region Implementation of IModalEditorViewFactory

		/// <summary>
		/// Creates a new modal editor.
		/// </summary>
		/// <returns>The new editor.</returns>
		public IModalEditorView Create()
		{
			// A new dialog is created for each call; the caller configures it with SetObject and
			// Reload.
			return new VisualInstanceEditor();
		}

		/// <summary>
		/// Gets the name of this factory.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get
			{
				// The display name comes from localized resources, so it follows the UI language.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualInstanceEditorFactory_Name");
			}
		}

		/// <summary>
		/// Gets the description of this factory.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualInstanceEditorFactory_Description");
			}
		}

		/// <summary>
		/// Gets a small icon representing to the created editor view.
		/// </summary>
		/// <value>The small icon.</value>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
                // The icon is loaded from a resource embedded in the assembly of this type, so the
                // resource name must keep matching the project layout.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.VisualEditor.Resources.VisualInstSmall.ico");

			}
		}

		/// <summary>
		/// Gets a large icon representing to the created editor view.
		/// </summary>
		/// <value>The large icon.</value>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.VisualEditor.Resources.VisualInstLarge.ico");
			}
		}

		#endregion

		#region Implementation of IEditorViewFactory

		/// <summary>
		/// Checks if this factory can create a view for the passed object type.
		/// </summary>
		/// <param name="objectType">The type of the object to check.</param>
		/// <param name="embeddedObjectTypes">Defines the types of output objects that are embedded into the
		/// <paramref name="objectType"/>. If this factories view is used to edit objects of <paramref name="objectType"/>
		/// it may provide editing of one or all of these embedded types too.</param>
		/// <returns><c>True</c> if this created view supports the passed object type, <c>false</c> otherwise.</returns>
		public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
		{
			// The factory only handles visual instance objects that embed no other object types. A
			// null or empty embedded list counts as none, and a null object type is refused.
			return
				objectType != null
				&& typeof(IVisualInstanceObject).IsAssignableFrom(objectType)
				&& (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
		}

		#endregion
	}
}
