using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Summary description for RecipesFileException.
	/// </summary>
	[ReleasedClass()]
	public class RecipesFileException : RecipesException
	{
		#region public methods
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="stMsg">the message of the exception</param>
		public RecipesFileException(string stMsg) : base(stMsg)
		{}
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="stMsg">the message of the exception</param>
		/// <param name="innerException">the inner exception</param>
		public RecipesFileException(string stMsg, Exception innerException) : base(stMsg,innerException)
		{}
		#endregion
	}
}
