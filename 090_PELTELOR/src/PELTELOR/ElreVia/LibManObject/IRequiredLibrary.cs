namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// base interface for identifying a Requirement for a library search.
	/// </summary>
	[ReleasedInterface]
	public interface IRequiredLibrary
	{
		/// <summary>
		/// Gets or sets a value indicating whether all findings of a library search should be linked instead of a best fit align.
		/// </summary>
		/// <value><c>true</c> if [link all]; otherwise, <c>false</c>.</value>
		bool LinkAll { get; set; }
	}
}
