namespace Lanrovel.MotorDescriptionEditor.Properties
{
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// The display names of the motor description properties, looked up by property name, and the watermark texts.
	/// </summary>
	internal class DisplayNames
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("Lanrovel.MotorDescriptionEditor.Properties.DisplayNames", typeof(DisplayNames).Assembly);
				}

				return resourceMan;
			}
		}

		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		/// <summary>
		///   Looks up a localized string similar to Mandatory.
		/// </summary>
		internal static string WaterMarkText_Mandatory
		{
			get
			{
				return ResourceManager.GetString("WaterMarkText_Mandatory", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to Optional.
		/// </summary>
		internal static string WaterMarkText_Optional
		{
			get
			{
				return ResourceManager.GetString("WaterMarkText_Optional", resourceCulture);
			}
		}
	}
}
