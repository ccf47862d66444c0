using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
	/// <summary>
	/// An object that can provide arrays of IInputAssistantCategory.
	/// </summary>
	interface IInputAssistantCategoriesProvider
	{
		/// <summary>Get an array of IInputAssistantCategory.</summary>
		/// <param name="distingguishingObject">Distinguishes between all those arrays.</param>
		/// <returns>An array of IInputAssistantCategory.</returns>
		IInputAssistantCategory[] GetCategories(object distingguishingObject);
	}
}
