namespace PELTELOR.ElreVia.RecipeManObject
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Comparer to compare a variable to another variable, this comparer is used
	/// to sort the variable list of the recipe group in a delivery container, so
	/// the column are sorted in the same order they are displayed in the
	/// language model.
	/// </summary>
	public class RecipeComparer : IComparer<IRecipeVariable>
	{
		/// <summary>
		/// Compares the first variable to the second variable.
		/// </summary>
		/// <param name="x">first variable to compare</param>
		/// <param name="y">second variable to compare</param>
		/// <returns></returns>
		public Int32 Compare(IRecipeVariable x, IRecipeVariable y)
		{
			// the x and y shouldn't be null, this is within the Dyncollection
			return x.VariableName.ToString().CompareTo(y.VariableName.ToString());
		}//Compare
	}//RecipeComparer
}//ns PELTELOR.ElreVia.RecipeManObject
