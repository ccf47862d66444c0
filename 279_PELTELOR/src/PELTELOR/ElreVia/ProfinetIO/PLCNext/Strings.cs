namespace PELTELOR.ElreVia.ProfinetIO.PLCNext
{
	/// <summary>
	/// The strings of the PLCnext pages (PLCNext/Strings.resx), in the form of the part's other strongly-typed
	/// resource classes (written from its callers; the texts say what each name stands for).
	/// </summary>
	internal static class Strings
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProfinetIO.PLCNext.Strings", typeof(Strings).Assembly);
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture { get; set; }

		internal static string GeneralPageName
		{
			get { return ResourceManager.GetString("GeneralPageName", Culture); }
		}
	}
}
