using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Safety.Application
{
	/// <summary>
	/// Class implements the Factory for the SafetyAppDiffViewer.
	/// </summary>
	[TypeGuid("{A7D2EF4F-0BF6-4bc4-9341-E24808BF15C1}")]
	public class SafetyAppDiffViewerFactory : IEmbeddedDiffViewerFactory
	{
		/// <summary>
		/// Initialize an instance of the class <see cref="SafetyAppDiffViewerFactory"/>
		/// </summary>
		public SafetyAppDiffViewerFactory()
		{
		}
		
		/// <summary>
		/// Returns whether the object type can be compared.
		/// </summary>
		/// <param name="objectType">The object type.</param>
		/// <param name="embeddedObjectTypes">Array with the embedded object types. If the array's length is 0, the object doesn't have embedded objects.</param>
		/// <returns><code>true</code> if the comparer handles objects of this type, <code>false</code> otherwise.</returns>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Uses the same test as SafetyAppObjectComparer, so every object compared by checksum
			// also gets this view; change both together.
			bool value = (objectType != null) && typeof(SafetyApplicationObject).IsAssignableFrom(objectType) && ((embeddedObjectTypes == null) || embeddedObjectTypes.Length == 0);
			return value;
		}

		/// <summary>
		/// Instantiates the new DiffViewer.
		/// </summary>
		/// <param name="nLeftProjectHandle">
		/// Project handle of the left project. (archive or primary project)
		/// </param>
		/// <param name="leftObjectGuid">
		/// Object guid of the left object. (archive or diff-shadow project object)
		/// </param>
		/// <param name="nRightProjectHandle">
		/// Project handle of the right project. (primary project)
		/// </param>
		/// <param name="rightObjectGuid">
		/// Object guid of the right object. (primary project object)
		/// </param>
		/// <param name="bIgnoreWhitespace">
		/// <i>ignored</i>.
		/// </param>
		/// <param name="bIgnoreComments">
		/// <i>ignored</i>.
		/// </param>
		/// <param name="bIgnoreProperties">
		/// <i>ignored</i>.
		/// </param>
		/// <param name="stLeftLabel">Label to be shown in the GUI above the left window.</param>
		/// <param name="stRightLabel">Label to be shown in the GUI above the right window.</param>
		/// <returns>
		/// The initialized SafetyAppDiffViewer.
		/// </returns>
		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			// instantiate the viewer
			SafetyAppDiffViewer safetyDiffViewer = new SafetyAppDiffViewer();

			// initialize the viewer
			safetyDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid, stLeftLabel, stRightLabel);

			// Whitespace, comment and property options are not passed to Initialize, so the view
			// always shows the full contents.
			return safetyDiffViewer;
		}
	}
}
