using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// Creates diff viewers for task objects when two projects are compared.
	/// </summary>
	[TypeGuid("{676FF53A-3635-4B9A-A31E-3D64EAE60A83}")]
	internal class TaskDiffViewerFactory : IEmbeddedDiffViewerFactory
	{
		/// <summary>
		/// Returns if the factory can create an viewer for objects of the given type
		/// </summary>
		/// <param name="objectType">Type of the base object or null if not known</param>
		/// <param name="embeddedObjectTypes">The integrated objecttypes</param>
		/// <returns><c>true</c> if the factory can create an viewer for objects of the given type<c>false</c> otherwise</returns>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Only task objects without embedded objects are accepted; a null type is rejected
			// because the kind is unknown.
			return	objectType != null && 
					typeof(ITaskObject2).IsAssignableFrom(objectType) && 
					(embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
		}

		/// <summary>
		/// Creates an viewer for the base and its embedded content
		/// </summary>
		/// <param name="nLeftProjectHandle">Handle of the project containing the left object</param>
		/// <param name="leftObjectGuid">Identifier of the left object</param>
		/// <param name="nRightProjectHandle">Handle of the project containing the right object</param>
		/// <param name="rightObjectGuid">Identifier of the right object</param>
		/// <param name="bIgnoreWhitespace">Defines if differences between whitespaces are listed as differences.</param>
		/// <param name="bIgnoreComments">Defines if differences between comments are listed as differences.</param>
		/// <param name="bIgnoreProperties">Defines if differences between object properties are listed as differences.</param>
		/// <param name="stLeftLabel">The label for the left object.</param>
		/// <param name="stRightLabel">The label for the right object.</param>
		/// <returns>The control showing the differences between the objects</returns>
		public IEmbeddedDiffViewer Create
			(
			int nLeftProjectHandle, 
			Guid leftObjectGuid, 
			int nRightProjectHandle, 
			Guid rightObjectGuid, 
			bool bIgnoreWhitespace, 
			bool bIgnoreComments, 
			bool bIgnoreProperties,
			string stLeftLabel,
			string stRightLabel
			)
		{
			// The generic diff view does the comparison and display; the task-specific part is the
			// content provider.
			IDiffGenericViewer diffViewer = APEnvironment.CreateGenericDiffView();
			// The provider gets both project handles and object guids, so each side is read from
			// its own project.
			TaskDiffContentProvider contentProvider = new TaskDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
			// The ignore flags and both labels are passed on unchanged; the viewer must be
			// initialized before it is returned.
			diffViewer.Initialize(contentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
			return diffViewer;
		}
	}
}
