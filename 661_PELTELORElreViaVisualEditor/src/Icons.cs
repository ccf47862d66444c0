using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// All icons for the VisualEditor:
	/// </summary>
	internal static class Icons
	{
		/// <summary>
		/// Small visu.ico icon.
		/// </summary>
		internal static readonly Icon VisuIconSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.VisualEditorSmall.ico");

		/// <summary>
		/// Var small icon.
		/// </summary>
		internal static readonly Icon VarIconSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.VarSmall.ico");

		/// <summary>
		/// Frame small icon.
		/// </summary>
		internal static readonly Icon FrameIconSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.FrameSmall.ico");

		/// <summary>
		/// TabControl small icon.
		/// </summary>
		internal static readonly Icon TabControlIconSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.TabControlSmall.ico");

		/// <summary>
		/// Zoom.ico icon.
		/// </summary>
		internal static readonly Icon Zoom = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.Zoom.ico");

		/// <summary>
		/// Hotkey.ico icon.
		/// </summary>
		internal static readonly Icon Hotkey = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.Hotkey.ico");

		/// <summary>
		/// Background.ico icon.
		/// </summary>
		internal static readonly Icon BackgroundIconSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.BackgroundSelection.ico");

		/// <summary>
		/// DateTimePlaceholder.ico icon.
		/// </summary>
		internal static readonly Icon DateTimePlaceholderSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.PlaceholderSmall.ico");

		/// <summary>
		/// Interface editor icon.
		/// </summary>
		internal static readonly Icon InterfaceEditorSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.InterfaceEditor.ico");

        /// <summary>
        /// Properties icon.
        /// </summary>
        internal static readonly Icon PropertiesSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.Properties.ico");

        /// <summary>
        /// Small visu icon as System.Drawing.Image
        /// </summary>
        internal static readonly Image VisuIconSmallAsImage = Bitmap.FromHicon(VisuIconSmall.Handle);
    }
}
