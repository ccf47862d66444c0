namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System;
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// Definition of an interface to provide information about unresolved placeholders
	/// </summary>
	[ReleasedInterface]
	public interface IUnresolvedUnboundPlaceholderDescription
	{
		/// <summary>
		/// Gets the placeholdername.
		/// </summary>
		/// <value>The placeholdername.</value>
		string Placeholdername { get; }
		
		/// <summary>
		/// Gets the project handle.
		/// </summary>
		/// <value>The project handle.</value>
		int ProjectHandle { get; }

		/// <summary>
		/// Gets the object GUID.
		/// </summary>
		/// <value>The object GUID.</value>
		Guid ObjectGuid { get; }
	}
}
