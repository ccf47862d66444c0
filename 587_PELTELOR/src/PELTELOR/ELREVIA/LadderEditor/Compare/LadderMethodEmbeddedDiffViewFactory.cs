/*
 * Supplies embedded diff viewers for methods whose embedded parts are a declaration followed by a
 * ladder implementation. The method host viewer comes from APEnvironment, and the base class pairs
 * it with a ladder viewer that uses the method provider.
 */
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ELREVIA.LadderEditor.Compare
{
	[TypeGuid("{D41C43DD-B36C-46A5-83B6-F718A13CD76F}")]
	public class LadderMethodEmbeddedDiffViewFactory :
		AbstractLadderEmbeddedDiffViewerWithDeclPartFactory<LadderMethodImplementationObjectProvider, IMethodEmbeddedDiffViewer, IPOUMethodObject>
	{
		protected override IMethodEmbeddedDiffViewer CreateDiffViewer()
		{
			return APEnvironment.CreateMethodEmbeddedDiffViewer();
		}
		
		protected override void InitializeHostDiffViewer(
			IMethodEmbeddedDiffViewer diffViewer,
			ILadderEmbeddedDiffViewer implementationDiffViewer)
		{
			// Mirrors the ladder viewer's settings into the host and passes the ladder viewer
			// last, so the host receives the viewer itself as well as its left and right values.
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
