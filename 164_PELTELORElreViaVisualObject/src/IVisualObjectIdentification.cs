using System;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Contains the information which visualization is specified
	/// </summary>
	[ReleasedInterface]
	public interface IVisualObjectIdentification
	{
		/// <summary>
		/// Gets or sets the object guid.
		/// </summary>
		/// <value>The object guid.</value>
		Guid ObjectGuid { get; set; }

		/// <summary>
		/// Gets or sets the library display name.
		/// </summary>
		/// <value>The library display name.</value>
		string LibraryDisplayName { get; set; }

		/// <summary>
		/// resets the objectIdentification
		/// </summary>
		void Clear();
	}

	/// <exclude/>
	/// <summary>
	/// Contains the information which visualization is specified
	/// </summary>
	[ReleasedInterface]
	public interface IVisualObjectIdentification2 : IVisualObjectIdentification
	{
		/// <summary>
		/// Gets or sets the visualization name.
		/// </summary>
		/// <value>The visualization name.</value>
		string ObjectName { get; set; }
	}
}
