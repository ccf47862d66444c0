namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core.Components;

	#endregion
	
	/// <summary>
	/// Basic Interface for IRequiredLibraryConsumers. 
	/// </summary>
	[ReleasedInterface]
	public interface IRequiredLibraryConsumer
	{
		/// <summary>
		/// Gets the consumer name of the IRequiredLibraryConsumer
		/// </summary>
		/// <value></value>
		string Consumer { get; }

		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		/// <value>The type of the object.</value>
		Type ManagedObjectType { get; }

		/// <summary>
		/// Gets the required libraries.
		/// </summary>
		/// <value>The required libraries.</value>
		IEnumerable<IRequiredLibrary> RequiredLibraries { get;}
	}
}
