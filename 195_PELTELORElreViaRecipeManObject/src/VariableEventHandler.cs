using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Represents the event handler for the <see cref="IRecipeVariableList.VariableAdded"/>-event
	/// </summary>
	[ReleasedDelegate()]
	public delegate void VariableAddedEventHandler(object sender,VariableAddedEventArgs args);

	/// <summary>
	/// Represents the event handler for the variable inserted event
	/// </summary>
	[ReleasedDelegate()]
	public delegate void VariableInsertedEventHandler(object sender,VariableInsertedEventArgs args);

	/// <summary>
	/// Represents the event handler for the <see cref="IRecipeVariableList.VariableRemoved"/>-event
	/// </summary>
	[ReleasedDelegate()]
	public delegate void VariableRemovedEventHandler(object sender,VariableRemovedEventArgs args);
}
