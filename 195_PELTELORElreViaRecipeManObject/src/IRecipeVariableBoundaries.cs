using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// This interface represents the boundaries of a variable for a recipe.
	/// </summary>
    [ReleasedInterface()]
    public interface IRecipeVariableBoundaries
	{
		/// <summary>
		/// The type of the boundaries
		/// </summary>
		TypeClass Type
		{
			// Type is fixed per boundaries object; LowerBound and UpperBound are strings that must
			// be readable as this type.
			get;
		}

		/// <summary>
		/// The lower boundary
		/// </summary>
		string LowerBound
		{
			get;
			set;
		}

		/// <summary>
		/// The upper boundary
		/// </summary>
		string UpperBound
		{
			get;
			set;
		}
	}
}
