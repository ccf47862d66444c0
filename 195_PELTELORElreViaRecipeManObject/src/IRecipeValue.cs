using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// This interface represents a setpoint of a recipe
	/// </summary>
    [ReleasedInterface()]
    public interface IRecipeValue
	{
		/// <summary>
		/// the type class of the setpoint value
		/// </summary>
		PELTELOR.ElreVia.Core.LanguageModel.TypeClass Type {get;}
		/// <summary>
		/// the value
		/// </summary>
		string Value {get;set;}
	}
}
