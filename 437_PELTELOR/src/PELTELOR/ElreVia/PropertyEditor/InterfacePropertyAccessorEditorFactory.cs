/*
 * Registers an editor factory for objects implementing IInterfacePropertyAccessorObject. It
 * supplies a display name, a description and an icon from the engine's resource manager, but
 * creates no editor view of its own.
 */
using System;
using System.Text;

namespace PELTELOR.ElreVia.PropertyEditor
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ObjectsWin;
    using PELTELOR.ElreVia.PropertyObject;

    [TypeGuid("{8cd3b31b-fda7-4de8-947c-c09f976898cf}")]
    public class InterfacePropertyAccessorEditorFactory
        : IModelessEditorViewFactory
    {
        #region IEditorViewFactory Members

        public IEditorView Create()
        {
            // Returns no view, so a caller asking this factory for an editor gets null.
            return null;
        }

        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            // Only the object's own interface type is checked, and the embedded types are ignored.
            return typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(objectItfType);
        }

        public System.Drawing.Icon LargeIcon
        {
            // The large icon is the same icon as the small one.
            get
            { return SmallIcon; }
        }

        public string Description
        {
            get 
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyEditorFactory_Description"); 
            }
        }

        public string Name
        {
            get 
            { 
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PropertyEditorFactory_Name");
            }
        }

        public System.Drawing.Icon SmallIcon
        {
            get 
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.PropertyEditor.Resources.PropertySmall.ico");
            }
        }
        #endregion
        /// <summary>
		/// Returns the unique type guid
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the TypeGuid attribute on this class. Indexing element 0 throws
				// IndexOutOfRangeException if the attribute is removed.
				return ((TypeGuidAttribute)(typeof(InterfacePropertyAccessorEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
			}
		}

    }
}
