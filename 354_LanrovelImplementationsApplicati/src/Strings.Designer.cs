namespace Lanrovel.Implementations.ApplicationData
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Strings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					resourceMan = new global::System.Resources.ResourceManager("Lanrovel.Implementations.ApplicationData.Strings", typeof(Strings).Assembly);
				}
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture {
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		/// <summary>
		///   Looks up a localized string similar to The parameter file has no or an invalid PDB id..
		/// </summary>
		internal static string InvalidOrMissingPDBId => ResourceManager.GetString("InvalidOrMissingPDBId", resourceCulture);

		/// <summary>
		///   Looks up a localized string similar to TA.
		/// </summary>
		internal static string TAversion => ResourceManager.GetString("TAversion", resourceCulture);
	}
}
