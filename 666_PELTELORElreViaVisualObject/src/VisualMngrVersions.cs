namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The storage versions of the visual manager's settings objects (the view settings of the manager and of its clients):
	/// each name is the version that introduced a stored value, as the StorageVersion attributes give it.
	/// </summary>
	internal static class VisualMngrVersions
	{
		internal const string v3_3 = "3.3.0.0";
		internal const string v3_4_1 = "3.4.1.0";
		internal const string v3_5_4 = "3.5.4.0";
		internal const string v4_0 = "4.0.0.0";
		internal const string v4_2 = "4.2.0.0";
		internal const string v4_7 = "4.7.0.0";
	}

	/// <summary>The storage versions of values that view settings added later.</summary>
	internal static class ViewSettingVersions
	{
		internal const string v3_5_11_0 = "3.5.11.0";
		internal const string v4_2 = "4.2.0.0";
		internal const string v4_7 = "4.7.0.0";
	}

	/// <summary>The storage versions of the visual manager's objects themselves.</summary>
	internal static class MetaObjectVersions
	{
		internal const string v3_3_0_0 = "3.3.0.0";
	}
}
