using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Implementors should provide the dynamic modules (<see cref="IDynamicModule"/>) for a certain application id.
	/// </summary>
	/// <remarks>
	/// Be careful how you manage these. In the past, this caused problems, because too many "copies" of the binary
	/// contents were maintained. This caused the data for the download to occupy all available memory... 
	/// Memory leak...
	/// </remarks>
	/// <seealso cref="IDynamicModule"/>
	[ReleasedInterface()]
	public interface IDynamicModuleProvider
	{	
		/// <summary>
		/// Returns all dynamic modules required to successfull download an application.
		/// </summary>
		/// <param name="applicationGuid">ObjectGuid of the online application.</param>
		/// <returns>Array with dynamic modules.</returns>
		IDynamicModule[] GetDynamicModules(Guid applicationGuid);
	}
}
