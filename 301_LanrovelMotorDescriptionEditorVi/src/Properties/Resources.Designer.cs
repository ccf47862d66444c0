namespace Lanrovel.MotorDescriptionEditor.Properties
{
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// The messages of the validators.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("Lanrovel.MotorDescriptionEditor.Properties.Resources", typeof(Resources).Assembly);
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
		///   Looks up a localized string similar to allows at most {0} digits after the decimal point..
		/// </summary>
		internal static string MaxDigitsAfterDecimalAllowed
		{
			get
			{
				return ResourceManager.GetString("MaxDigitsAfterDecimalAllowed", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to allows at most {0} characters..
		/// </summary>
		internal static string MaximumCharRequired
		{
			get
			{
				return ResourceManager.GetString("MaximumCharRequired", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to needs at least {0} characters..
		/// </summary>
		internal static string MinimumCharRequired
		{
			get
			{
				return ResourceManager.GetString("MinimumCharRequired", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to must be in the range {0} ... {1}..
		/// </summary>
		internal static string MustBeInRange
		{
			get
			{
				return ResourceManager.GetString("MustBeInRange", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to The initial value from the description file can be assigned only once..
		/// </summary>
		internal static string NoInitialValueMultipleAssignment
		{
			get
			{
				return ResourceManager.GetString("NoInitialValueMultipleAssignment", resourceCulture);
			}
		}

		/// <summary>
		///   Looks up a localized string similar to must not be "{0}"..
		/// </summary>
		internal static string WordNotAllowed
		{
			get
			{
				return ResourceManager.GetString("WordNotAllowed", resourceCulture);
			}
		}
	}
}
