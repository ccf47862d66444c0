using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// Factory for the multicore system configuration.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{68F67063-F3C7-4F9B-9325-BD95C64A3287}")]
    internal class MulticoreSettingsObjectEditorFactory : IModelessEditorViewFactory
    {
        /// <summary>
        /// Gets the name of the editor factory.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name => "FAST_Multicore_Settings";

        /// <summary>
        /// Gets the description of the editor factory.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description => Name;

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <value>
        /// The small icon.
        /// </value>
        public Icon SmallIcon => new Icon(Resources.MulticoreSettings, new Size(16, 16));

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <value>
        /// The large icon.
        /// </value>
        public Icon LargeIcon => SmallIcon;

        /// <summary>
        /// Test if editor class handles the given object type.
        /// </summary>
        /// <param name="objectType">Type of object to test.</param>
        /// <param name="embeddedObjectTypes">Embedded object types to test.</param>
        /// <returns>
        /// True if the editor handles this object type, otherwise false.
        /// </returns>
        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            // Matches the settings object itself and any subclass of it; the embedded object types
            // are not consulted.
            return typeof(MulticoreSettingsObject).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Creates a multicore plc device editor.
        /// </summary>
        /// <returns>
        /// An editor for the plc device.
        /// </returns>
        public IEditorView Create()
        {
            // A new editor instance is returned on every call, so no editor state is shared
            // between opened views.
            return new MulticoreSettingsObjectEditor();
        }
    }
}
