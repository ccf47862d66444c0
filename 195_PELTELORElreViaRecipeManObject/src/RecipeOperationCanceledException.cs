using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Summary description for RecipeOperationCanceledException.
	/// </summary>
	[ReleasedClass()]
	public class RecipeOperationCanceledException : System.ApplicationException
	{
		/// <summary>
		/// CTOR for <c>RecipeOperationCanceledException</c>.
		/// </summary>
		public RecipeOperationCanceledException() {}
	}
}
