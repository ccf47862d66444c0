namespace _3S.ElreVia.ObjectManagerUtilities.Properties
{
	/// <summary>
	/// The part's embedded resources: the dialog icon (a blank placeholder).
	/// </summary>
	internal class Resources
	{
		internal static System.Drawing.Icon ELREVIA
		{
			get { return new System.Drawing.Icon(typeof(Resources).Assembly.GetManifestResourceStream("_3S.ElreVia.ObjectManagerUtilities.Properties.ELREVIA.ico")); }
		}
	}
}
