/*
 * Supplies embedded diff viewers for property accessors that embed a declaration and a ladder
 * implementation. APEnvironment builds the accessor host viewer, and the base class initializes a
 * ladder viewer with the accessor provider before handing both here.
 */
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ELREVIA.LadderEditor.Compare
{
	[TypeGuid("{E7951962-5C3C-4C5C-A730-DC991A3A0087}")]
	public class LadderPropertyAccessorEmbeddedDiffViewFactory :
		AbstractLadderEmbeddedDiffViewerWithDeclPartFactory<LadderPropertyAccessorImplementationObjectProvider, IPropertyAccessorEmbeddedDiffViewer, IPropertyAccessorObject>
	{
		protected override IPropertyAccessorEmbeddedDiffViewer CreateDiffViewer()
		{
			return APEnvironment.CreatePropertyAccessorEmbeddedDiffViewer();
		}
		
		protected override void InitializeHostDiffViewer(
			IPropertyAccessorEmbeddedDiffViewer diffViewer,
			ILadderEmbeddedDiffViewer implementationDiffViewer)
		{
			// Copies the left and right project handles and GUIDs, the three ignore flags and both
			// labels from the ladder viewer, then appends the ladder viewer itself.
			diffViewer.Initialize(
				implementationDiffViewer.LocusLeft.ProjectHandle,
				implementationDiffViewer.LocusLeft.ObjectGuid,
				implementationDiffViewer.LocusRight.ProjectHandle,
				implementationDiffViewer.LocusRight.ObjectGuid,
				implementationDiffViewer.Options.IgnoreWhitespaces,
				implementationDiffViewer.Options.IgnoreComments,
				implementationDiffViewer.Options.IgnoreProperties,
				implementationDiffViewer.LeftLabel,
				implementationDiffViewer.RightLabel,
				implementationDiffViewer);
		}
	}
}
