using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Interface for project comparison in project diff utilities
	/// </summary>
	[ReleasedInterface]
	public interface ICompareProject
	{
		/// <summary>
		/// ProjectHandle identifies the open project; Label is its display name.
		/// </summary>
		int   ProjectHandle	{ get; }
		String Label			{ get; }

		/// <summary>
		/// If set, close this project handle when the project diff process is terminated
		/// </summary>
		Boolean CloseProject	{ get; }

		/// <summary>
		/// If set, delete this project handle from file system and close afterwards when the 
		/// project diff process is terminated
		/// </summary>
		Boolean DeleteProject	{ get; }
	}
}
