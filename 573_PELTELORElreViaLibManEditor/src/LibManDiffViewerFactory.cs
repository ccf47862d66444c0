/*
 * Creates the embedded comparison view for library-manager objects. It accepts only objects that
 * implement ILibManObject and that have no embedded object types. It pairs a
 * LibManDiffContentProvider for the left and right objects with the generic diff viewer from the
 * environment.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.LibManEditor
{
	[TypeGuid("{36704421-46FA-44ad-917C-C3F8DBFA580A}")]
	public class LibManDiffViewerFactory : IEmbeddedDiffViewerFactory
	{
		#region IEmbeddedDiffViewerFactory Members

		/// <summary>
		/// A null type is rejected. An embedded-type array that is null or empty counts as "no
		/// embedded objects".
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			return (objectType != null)
				&& (typeof(ILibManObject).IsAssignableFrom(objectType))
				&& ((embeddedObjectTypes == null) || (embeddedObjectTypes.Length == 0));
		}

		/// <summary>
		/// The ignore flags and labels are passed straight to the generic viewer, which does the
		/// actual comparison display. The content provider supplies the left and right contents and
		/// gets a fresh modifications table.
		/// </summary>
		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
			string stLeftLabel, string stRightLabel)
		{
			LibManDiffContentProvider contentProvider = new LibManDiffContentProvider(nLeftProjectHandle, leftObjectGuid,
				nRightProjectHandle, rightObjectGuid, APEnvironment.CreateDiffModificationsTable());
			IDiffGenericViewer diffViewer = APEnvironment.CreateGenericDiffView();

#pragma warning disable 618
            diffViewer.Initialize(contentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
#pragma warning restore 618

            return diffViewer;
		}

		#endregion
	}
}
