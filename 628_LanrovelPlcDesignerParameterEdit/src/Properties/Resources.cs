using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Properties;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal class Resources
{
	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static ResourceManager ResourceManager
	{
		get
		{
			if (resourceMan == null)
			{
				resourceMan = new ResourceManager("Lanrovel.PlcDesigner.ParameterEditor.Plugin.Properties.Resources", typeof(Resources).Assembly);
			}
			return resourceMan;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static CultureInfo Culture
	{
		get
		{
			return resourceCulture;
		}
		set
		{
			resourceCulture = value;
		}
	}

	internal static Bitmap arrowDown => (Bitmap)ResourceManager.GetObject("arrowDown", resourceCulture);

	internal static Bitmap arrowRight2 => (Bitmap)ResourceManager.GetObject("arrowRight2", resourceCulture);

	internal static Bitmap arrowUp => (Bitmap)ResourceManager.GetObject("arrowUp", resourceCulture);

	internal static string CommandCategory_Name => ResourceManager.GetString("CommandCategory_Name", resourceCulture);

	internal static string CommandInsertNewEntry => ResourceManager.GetString("CommandInsertNewEntry", resourceCulture);

	internal static Bitmap Limitation_60x42 => (Bitmap)ResourceManager.GetObject("Limitation_60x42", resourceCulture);

	internal static Bitmap Limitation_Bold_60x42 => (Bitmap)ResourceManager.GetObject("Limitation_Bold_60x42", resourceCulture);

	internal static Icon Resources_AddTextSmall => (Icon)ResourceManager.GetObject("Resources_AddTextSmall", resourceCulture);

	internal static Bitmap warning => (Bitmap)ResourceManager.GetObject("warning", resourceCulture);

	internal Resources()
	{
	}
}
