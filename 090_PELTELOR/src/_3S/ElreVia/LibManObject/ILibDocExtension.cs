using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// This interface offers a method to provide documentation extensions for a certain library manager item.
	/// </summary>
	[ReleasedInterface]
	public interface ILibDocExtension
	{
		/// <summary>
		/// Returns the name of the extension.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Returns the long description of the extension.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Returns the retrieved data of the extension.
		/// </summary>
		IList<IDictionary<string, IList<IDictionary<string, string>>>> Data { get; }
	}
}
