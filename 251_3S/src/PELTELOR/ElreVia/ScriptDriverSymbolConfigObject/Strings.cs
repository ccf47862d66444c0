/*
 * Supplies the symbol configuration script driver's messages, each read by key from the Strings
 * resource embedded in this assembly.
 */
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject
{
	/// <summary>
	/// The symbol configuration script driver's texts, read from Strings.resx (no part holds them; the names are
	/// those its callers read).
	/// </summary>
	internal static class Strings
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
				{
					// The base name must match the embedded resource's name, or every lookup below
					// throws MissingManifestResourceException.
					resourceManager = new ResourceManager("PELTELOR.ElreVia.ScriptDriverSymbolConfigObject.Strings", typeof(Strings).Assembly);
				}

				return resourceManager;
			}
		}

		/// <summary>
		/// Setting this switches every text below to that culture, falling back through its parent
		/// cultures to the neutral resource.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// The property and key names are identical, so renaming one means renaming the key in the
		/// resource file too.
		/// </summary>
		internal static string NoSymbolConfigObjectFactoryFoundInTheCurrentInstallation => ResourceManager.GetString("NoSymbolConfigObjectFactoryFoundInTheCurrentInstallation", Culture);

		internal static string ParentObjectDoesNotAcceptSymbolConfigObject => ResourceManager.GetString("ParentObjectDoesNotAcceptSymbolConfigObject", Culture);

		internal static string SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid => ResourceManager.GetString("SymbolConfigObjectWasModifiedExternallySoThisObjectIsNoLongerValid", Culture);

		internal static string TheAccessOfTheVariableCanOnlyBeChangedInTheListOfAllSignaturesDataTypes => ResourceManager.GetString("TheAccessOfTheVariableCanOnlyBeChangedInTheListOfAllSignaturesDataTypes", Culture);
	}
}
