using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Summary description for RecipesOnlineException.
	/// </summary>
	[ReleasedClass()]
	public class RecipesOnlineException : RecipesException
	{
		#region public methods
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="stMsg">the message of the exception</param>
		public RecipesOnlineException(string stMsg) : base(stMsg)
		{}
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="stMsg">the message of the exception</param>
		/// <param name="innerException">the inner exception</param>
		public RecipesOnlineException(string stMsg, Exception innerException) : base(stMsg,innerException)
		{}
		#endregion
	}
}
