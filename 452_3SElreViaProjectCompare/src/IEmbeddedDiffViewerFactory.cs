using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Diff viewer factories are placed in focus when a project difference should be calculated,
	/// and a diff viewer needs to be created
	/// </summary>
	[ReleasedInterface]
	public interface IEmbeddedDiffViewerFactory
	{
		/// <summary>
		/// Query the factory whether its viewer class accepts an object type
		/// </summary>
		/// <param name="objectType">Type to display</param>
		/// <param name="embeddedObjectTypes">Types of embedded objects to be handled additionally</param>
		/// <returns>True when the factory can make a viewer for the type argument</returns>
		bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

		/// <summary>
		/// Call only after AcceptsObjectType returned true for the type.
		/// </summary>
		IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid,
			int nRightProjectHandle, Guid rightObjectGuid, Boolean bIgnoreWhitespace, Boolean bIgnoreComments, Boolean bIgnoreProperties,
			String stLeftLabel, String stRightLabel);
	}

	/// <summary>
	/// Caption is used as the title of a property tab.
	/// </summary>
	[ReleasedInterface]
	public interface IEmbeddedDiffViewerWithCaption
	{
		String Caption { get; set; }
	}
}
