using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// This exception will be thrown if someone tries to assign RecipeVariableBoundaries of an incompatible type to a variable.
	/// </summary>
	[ReleasedClass()]
	public class InvalidTypeForBoundariesException : System.Exception
	{
        #region fields
		IRecipeVariableBoundaries _provided;
		IRecipeVariableBoundaries _wanted;
        #endregion

        /// <summary>
        /// Konstruktor für <c>InvalidTypeForBoundariesException</c>.
        /// </summary>
		public InvalidTypeForBoundariesException(IRecipeVariableBoundaries provided, IRecipeVariable var)
		{
			// Kept as given; ToString reads its LowerBound, so a null here makes ToString throw.
			_provided = provided;
			// Built from the variable at throw time, so a null variable makes the constructor
			// itself throw.
			_wanted = var.CreateBoundaries();
		}

		/// <summary>
		/// The provided boundaries
		/// </summary>
		public IRecipeVariableBoundaries ProvidedBoundaries
		{
			get
			{
				return _provided;
			}
		}

		/// <summary>
		/// The wanted boundaries
		/// </summary>
		public IRecipeVariableBoundaries WantedBoundaries
		{
			get
			{
				return _wanted;
			}
		}

		/// <summary>
		/// Returns a String that represents the current Exception.
		/// </summary>
		/// <returns>A String that repesents the current Exception</returns>
		public override string ToString()
		{
			// Compares the runtime types of the two LowerBound values; a null LowerBound on either
			// side throws instead of producing the message.
			return string.Format("Provided Boundaries of Type {0} but requested Type {1}",_provided.LowerBound.GetType(),_wanted.LowerBound.GetType());
		}
	}
}
