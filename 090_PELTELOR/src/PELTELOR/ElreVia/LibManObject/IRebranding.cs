namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion
	
	/// <summary>
	/// Basic rebranding structure to put constant old company name and constant new company name together.
	/// </summary>
	[ReleasedInterface]
	public interface IRebranding
	{
		/// <summary>
		/// Gets the old name of the company.
		/// </summary>
		/// <value></value>
		string OldCompanyName { get; }

		/// <summary>
		/// Gets the new name of the company.
		/// </summary>
		/// <value></value>
		string NewCompanyName { get; }
	}
}
