using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Base interface of the object that converts source positions to recipe, recipe value and recipe variable and back.
	/// </summary>
	[ReleasedInterface()]
	public interface ISourcePositionInfo
	{
		/// <summary>
		/// The recipe to base the postion info on or NULL if information is not available or shall be cleared.
		/// </summary>
        IRecipe Recipe
        {get;set;}

		/// <summary>
		/// The variable to base the line for the recipe value on or NULL if information is not available or shall be cleared.
		/// </summary>
        IRecipeVariable Variable
        {get;set;}

		/// <summary>
		/// Identifies that this the recipe name.
		/// </summary>
		bool RecipeName
		{get;set;}

		/// <summary>
		/// <para>Determines the recipe value line if the recipe value line is determined.</para>
		/// <para><c>RecipeValueNumber</c> paramter is -1 if this info is not available or line is invalid.</para>
		/// </summary>
		int RecipeValueNumber
        {get;set;}

        /// <summary>
        /// The details of the variable line or undefined.
        /// </summary>
        VariablePositionInfo VariableDetails
        {get;set;}
	}

	/// <summary>
	/// This enum determines the details of the variablep position.
	/// </summary>
	[ReleasedEnum]
	public enum VariablePositionInfo : int
	{
		/// <summary>
		/// <para>Determines that the position is within the variable name.</para>
		/// </summary>
		[ReleasedEnumMember]
		VariableName = 1,

		/// <summary>
		/// <para>Determines that the position is within the variable type.</para>
		/// </summary>
		[ReleasedEnumMember]
		VariableType = 2,

		/// <summary>
		/// <para>Determines that the position is within the minimum value.</para>
		/// </summary>
		[ReleasedEnumMember]
		MinValue = 3,

		/// <summary>
		/// <para>Determines that the position is within the maximum value.</para>
		/// </summary>
		[ReleasedEnumMember]
		MaxValue = 4,

        /// <summary>
        /// Determines that the position is within the name.
        /// </summary>
        [ReleasedEnumMember]
        Name = 5
    }
}
