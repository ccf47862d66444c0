/*
 * Registers a modeless editor view for library-manager objects. AcceptsObjectType admits only
 * object types that implement ILibManObject and carry no embedded object types. The icon, name and
 * description come from the engine's resource manager. Create returns a new LibManControl view.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
    using System;
    using System.Drawing;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Resources;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.LibManEditor.LibManCtrl;
    using PELTELOR.ElreVia.LibManObject;

    [TypeGuid("{E1825ADC-A79C-4e8e-8793-08D62D84BE5B}")]
    public class LibManEditorFactory : IModelessEditorViewFactory
    {
        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {

            // A null or an empty embedded-type array is accepted, and a single embedded type is
            // enough to reject.
            return (typeof(ILibManObject).IsAssignableFrom(objectItfType) && (embeddedObjectItfTypes == null || embeddedObjectItfTypes.Length == 0));
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico"); }
        }

        public Icon LargeIcon
        {
            // Both icon sizes return the same small icon.
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManEditorFactory_Name"); }
        }

        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManEditorFactory_Description"); }
        }

        public IEditorView Create()
        {
            return new LibManControl(-1);
        }

        public static Guid TypeGuid
        {
            // Reads the guid from this class's own TypeGuid attribute, so the value always matches
            // the declaration above.
            get { return ((TypeGuidAttribute)Attribute.GetCustomAttribute(typeof(LibManEditorFactory), typeof(TypeGuidAttribute), false)).Guid; }
        }
    }
}
