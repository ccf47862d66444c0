/*
 * Creates PropertyEditor views for objects that implement IPropertyAccessorObject and embed
 * exactly one IVarDeclObject. Its name, description and icon come from the same resource keys as
 * PropertyEditorFactory, and its type GUID is read back from its own TypeGuid attribute.
 */
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
using System;

namespace PELTELOR.ElreVia.PropertyEditor
{
	[TypeGuid("{af1b719d-217a-4bbd-8743-bc83d4bf3661}")]
	public class PropertyAccessorEditorFactory : IModelessEditorViewFactory
	{
		#region IEditorViewFactory Members

		public IEditorView Create()
		{
			return new PropertyEditor();
		}

		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// Example: an accessor object with one embedded var-decl type passes; a null array, an
			// empty array, two embedded types, or one embedded type that is not a var-decl object
			// all fail.
			return typeof(IPropertyAccessorObject).IsAssignableFrom(objectItfType) &&
				embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length == 1 &&
				typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectItfTypes[0]);
		}

		#endregion

		#region IView Members
		
		public System.Drawing.Icon LargeIcon
		{
			get {return SmallIcon;}
		}

		public string Description
		{
			get { return	APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"PropertyEditorFactory_Description");	}
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"PropertyEditorFactory_Name");				}
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PropertyEditor.Resources.PropertySmall.ico"); }
		}

		#endregion

		#region IComponent Members

		public static Guid TypeGuid
		{
			// Indexing [0] relies on the TypeGuid attribute on this class, so the value follows
			// whatever that attribute states.
			get {return ((TypeGuidAttribute)typeof(PropertyAccessorEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute),false)[0]).Guid;}
		}

		#endregion
	}

}
