namespace PELTELOR.ElreVia.ProfinetIO.IM
{
	/// <summary>
	/// The strings of IMRes.resx, in the form of the part's other strongly-typed resource classes (written from its
	/// callers; the texts say what each name stands for).
	/// </summary>
	internal static class IMRes
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProfinetIO.IM.IMRes", typeof(IMRes).Assembly);
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture { get; set; }

		internal static string IMParameterColumn
		{
			get { return ResourceManager.GetString("IMParameterColumn", Culture); }
		}

		internal static string IMValueColumn
		{
			get { return ResourceManager.GetString("IMValueColumn", Culture); }
		}
	}
}
