using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Defines a provider used to create views.
	/// </summary>
	public interface IViewProvider
	{
		/// <summary>
		/// Creates a view of the given type.
		/// </summary>
		/// <typeparam name="T">The view type.</typeparam>
		/// <param name="toolBase">The tool base.</param>
		/// <returns>The created view.</returns>
		T CreateView<T>( IToolBase toolBase ) where T : IView;
	}
}
