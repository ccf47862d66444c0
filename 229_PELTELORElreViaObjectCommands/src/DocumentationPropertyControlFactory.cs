using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compatibility;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// The DocumentationPropertyControlFactory creates instances of the DocumentationPropertyControl
	/// </summary>
	[TypeGuid("{A6D81EA7-6DDC-425f-9D9C-23DD3C9AF904}")]
	public class DocumentationPropertyControlFactory : IPropertiesEditorViewFactory
	{
		#region IPropertiesEditorViewFactory Members

		///<summary>
		///Creates an instance the DocumentationPropertyControl.
		///</summary>
		/// <param name="mos">The <see cref="IMetaObjectStub"/> to use as model.</param>
		/// <returns>Returns the view.</returns>
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			// The stub is not used. The control is bound to its object later, through Initialize.
			return new DocumentationPropertyControl();
		}

		#endregion
		
		#region IViewFactory Members

		///<summary>
		///Is the name of the view shown in the menu or the caption of the document window.
		///</summary>
		public string Name
		{
			get
			{
				// Read from the resources on every access, so the name follows the current
				// resource lookup.
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"DocumentationPropertyControlFactory_Name");
			}
		}

		///<summary>
		///Is a short description of the view that can be displayed somewhere in the UI like
		///in the properties window.
		///</summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"DocumentationPropertyControlFactory_Description");
			}
		}
		
		///<summary>
		///Returns the small icon of the view. That icon is shown in menu.
		///</summary>
		public System.Drawing.Icon SmallIcon { get { return null; } }

		///<summary>
		///Returns the big icon of the view.
		///</summary>
		public System.Drawing.Icon LargeIcon { get { return SmallIcon; } }

		#endregion

        #region IEditorViewFactory Members

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Only the object type decides this: embeddedObjectTypes is ignored. The page is
            // offered for any type implementing IHasDocumentation.
            return typeof(IHasDocumentation).IsAssignableFrom(objectType);
		}

		#endregion
	}
}
