/*
 * Registers the image properties page with the editor framework. It creates a fresh control for
 * each request and offers the page only for action, method, interface-method and POU objects. Its
 * name, description and icon are loaded through the engine's resource manager.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.POUImage
{
    [TypeGuid("{7C869E0B-C34F-400f-85EE-BBE096EC0AAC}")]
    public class POUImagePropertyControlFactory : 
        IPropertiesEditorViewFactory,
        IEditorViewFactory
    {
        public POUImagePropertyControlFactory()
        {
        }

        /// <summary>
        /// The stub is ignored; the returned control gets its editor later through Initialize.
        /// </summary>
        public IPropertiesEditorView Create(IMetaObjectStub mos)
        {
            return new POUImagePropertyControl();
        }

        /// <summary>
        /// Accepts the object when its type implements any of the four listed interfaces; embedded
        /// object types play no part in the decision.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return
                typeof(IActionObject).IsAssignableFrom(objectType) ||
                typeof(IPOUMethodObject).IsAssignableFrom(objectType) ||
                typeof(IInterfaceMethodObject).IsAssignableFrom(objectType) ||
                typeof(IPOUObject).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Reuses the small icon, so both sizes come from the same icon resource.
        /// </summary>
        public System.Drawing.Icon LargeIcon { get => SmallIcon; }

        public string Description { get => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUImagePropertyControlFactory_Description"); }

        public string Name { get => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUImagePropertyControlFactory_Name"); }

        /// <summary>
        /// Loads the icon resource by its full manifest name from this assembly on every access.
        /// </summary>
        public Icon SmallIcon { get => APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.POUImage.Resources.BitmapSmall.ico"); }
    }

}
