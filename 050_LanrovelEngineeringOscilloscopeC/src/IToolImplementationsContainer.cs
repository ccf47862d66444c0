using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts
{
	/// <summary>
	/// Aim of the <see cref="IToolImplementationsContainer"/> is that the tool implementor
	/// can use offers a way to extend the tool user interface (UI) with UI elements from own implementation.
	/// </summary>
	/// <remarks>
	/// Own implementations are discovered by this container on UI part implementation classes
	/// which are annotated with the <see cref="ToolImplementationAttribute"/>.		 
	/// </remarks>
	public interface IToolImplementationsContainer
	{
		/// <summary>
		/// Gets the tool implementation of the given type from the container.
		/// </summary>
		/// <typeparam name="T">The type of the tool implementation instance.</typeparam>
		/// <returns></returns>
		T GetToolImplementation<T>()
			where T : class;

		/// <summary>
		/// Gets the tool implementation of the given type and name from the container.
		/// </summary>
		/// <typeparam name="T">The type of the tool implementation instance.</typeparam>
		/// <param name="name">Name the of tool implementation.</param>
		/// <returns></returns>
		T GetToolImplementation<T>( string name )
			where T : class;
		
		/// <summary>
		/// The constraint limits results to number-set implementations, looked up by name like the
		/// named GetToolImplementation overload.
		/// </summary>
		T GetDataImplementation<T>( string name ) where T : class, INumberSet;
	}
}
