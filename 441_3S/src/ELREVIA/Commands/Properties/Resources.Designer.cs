using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace ELREVIA.Commands.Properties
{
	/// <summary>
	/// Strongly typed access to the localized message strings.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("ELREVIA.Commands.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string BatchExecutionException
		{
			get { return ResourceManager.GetString("BatchExecutionException", resourceCulture); }
		}

		internal static string BatchInteractiveException
		{
			get { return ResourceManager.GetString("BatchInteractiveException", resourceCulture); }
		}

		internal static string BatchTooFewArgumentsException
		{
			get { return ResourceManager.GetString("BatchTooFewArgumentsException", resourceCulture); }
		}

		internal static string BatchTooManyArgumentsException
		{
			get { return ResourceManager.GetString("BatchTooManyArgumentsException", resourceCulture); }
		}

		internal static string BatchWrongArgumentTypeException
		{
			get { return ResourceManager.GetString("BatchWrongArgumentTypeException", resourceCulture); }
		}
	}
}
