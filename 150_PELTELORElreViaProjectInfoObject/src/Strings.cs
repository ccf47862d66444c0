namespace PELTELOR.ElreVia.ProjectInfoObject
{
	/// <summary>
	/// Type key for looking up resource strings in the resource manager (no part held it: written
	/// from ProjectInfoObject's calls, as the other object plug-ins have theirs).
	/// </summary>
	internal class Strings
	{
		public Strings() { }
	}
}
