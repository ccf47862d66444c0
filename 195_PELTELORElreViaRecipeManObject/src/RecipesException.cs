using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Summary description for RecipesException.
	/// </summary>
    [ReleasedClass()]
    public class RecipesException : System.ApplicationException
	{

		#region public methods
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="stMsg">the message of the exception</param>
		public RecipesException(string stMsg) : base(stMsg)
		{}
		/// <summary>
		/// CTOR
		/// </summary>
		/// <param name="stMsg">the message of the exception</param>
		/// <param name="innerException">the inner exception</param>
		public RecipesException(string stMsg, Exception innerException) : base(stMsg,innerException)
		{}
		#endregion
	}
}
