/*
 * Registers the modeless editor for unit conversion objects. It creates a new UnitConversionEditor
 * for each call to Create and supplies the editor's localized name and description. It also loads
 * its large and small icons from embedded resources of this assembly.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Session;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.UnitConversionObject;

using System.Drawing;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
	[TypeGuid("{110A6BEE-5BCB-4B25-822D-CD46A6EA0AB3}")]
	internal class UnitConversionEditorFactory : IModelessEditorViewFactory
	{
		#region IEditorViewFactory Members

		public IEditorView Create()
		{
			// Every call returns a new, separate editor instance.
			return new UnitConversionEditor();
		}

		public bool AcceptsObjectType(System.Type objectItfType, System.Type[] embeddedObjectItfTypes)
		{
			// Accepts any type assignable to IUnitConversionObject and ignores the embedded type
			// array.
			return typeof(IUnitConversionObject).IsAssignableFrom(objectItfType);
		}

		public Icon LargeIcon
		{
			get
			{
				// Looks up the icon on each read by its full embedded resource name, resolved
				// relative to this factory's type.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.UnitConversion_EditorLarge.ico");
			}
		}

		public string Description
		{
			get
			{
				return Strings.UnitConversionDescription;
			}
		}

		public string Name
		{
			get
			{
				return Strings.UnitConversion;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.UnitConversionEditor.Resources.UnitConversion_Editor.ico");
			}
		}
		#endregion
	}
}
