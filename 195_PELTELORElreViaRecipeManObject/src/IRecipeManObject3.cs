using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// <para>This interface represents the attributes of a RecipeManObject and a Recipe Definition Object.</para>
    /// </summary>
	[ReleasedInterface()]
	public interface IRecipeManObject3 : IRecipeManObject2
	{
		/// <summary>
		/// <para>Decides whether recipe management executed within PLC or by the tool itself.</para>
        /// <para>If this property is false the old mode with generated recipe management program code is used.
        /// Otherwise the recipe management variables are written synchronuously by TwinCAT mechanisms which
        /// use some small service code for symbol access.</para>
		/// </summary>
		bool RecipesInPlc {get; set;}
	}
}
