using System;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
	[TypeGuid("{149E174A-9EA0-48B6-B848-7B8AB7E29ECB}")]
	public class VisualEditorDiffViewFactory : IEmbeddedDiffViewerFactory
	{
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// accept class Visu, the basic visualization object and its derivates w/o embedded objects
			return objectType != null &&
				typeof(PELTELOR.ElreVia.VisualObject.IVisualObject).IsAssignableFrom(objectType) &&
				(embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
		}

		/// <summary>
		/// Both editors must be loaded before the viewer is built, because the content provider
		/// reads their converted objects.
		/// </summary>
		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			// create compound editor in order to convert original format to current format first
			CompoundVisualEditor edLeft = new CompoundVisualEditor();
			CompoundVisualEditor edRight = new CompoundVisualEditor();
			// The right editor receives the left project handle and object guid, presumably as a
			// reference for loading; the left gets -1 and an empty guid.
			edLeft.SetObjectDirect(nLeftProjectHandle, leftObjectGuid, true, -1, Guid.Empty);
			edRight.SetObjectDirect(nRightProjectHandle, rightObjectGuid, false, nLeftProjectHandle, leftObjectGuid);
			Core.Objects.IMetaObject leftObject = edLeft.GetObjectToRead();
			Core.Objects.IMetaObject rightObject = edRight.GetObjectToRead();

			// create the embedded view
			VisualDiffViewer view = new VisualDiffViewer(edLeft, edRight);

			// initialize with the original format content provider
			VisualDiffContentProvider contentProvider = new VisualDiffContentProvider(leftObject, rightObject, edLeft, edRight, null, false);	// turn toolbox off siince there is no initial selected element for the visu element list
			view.Initialize(contentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);

			return view;
		}
	}
}
