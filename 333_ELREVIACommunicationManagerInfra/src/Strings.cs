/*
 * Resource access for the part: Strings reads localized texts through one ResourceManager, created
 * the first time it is needed, and Icons loads an icon from the embedded resources.
 */
namespace ELREVIA.CommunicationManager.Infrastructure
{
	/// <summary>
	///   The part's texts, read from Strings.resx.
	/// </summary>
	internal class Strings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("ELREVIA.CommunicationManager.Infrastructure.Strings", typeof(Strings).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// While Culture is null, GetString uses the current UI culture.
		/// </summary>
		internal static global::System.Globalization.CultureInfo Culture { get; set; }

		internal static string OpcUaTagsLicensedSoftwareMetricProvider_Description
		{
			// Looked up on every read, so a change to Culture affects the next access.
			get { return ResourceManager.GetString("OpcUaTagsLicensedSoftwareMetricProvider_Description", Culture); }
		}
	}

	/// <summary>
	///   The part's icons (blank placeholders), embedded beside the code.
	/// </summary>
	internal class Icons
	{
		internal static global::System.Drawing.Icon Cloud
		{
			// Each read opens the manifest stream again and builds a new Icon, so every caller
			// gets its own instance.
			get { return new global::System.Drawing.Icon(typeof(Icons).Assembly.GetManifestResourceStream("ELREVIA.CommunicationManager.Infrastructure.Cloud.ico")); }
		}
	}
}
