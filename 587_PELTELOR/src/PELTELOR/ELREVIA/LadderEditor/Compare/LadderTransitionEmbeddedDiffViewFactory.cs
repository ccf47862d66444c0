/*
 * Supplies embedded diff viewers for transitions whose only embedded part is a ladder
 * implementation. The transition host viewer comes from APEnvironment, and the base class pairs it
 * with a ladder viewer built on the transition provider.
 */
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TransitionEditor;
using PELTELOR.ElreVia.TransitionObject;

namespace PELTELOR.ELREVIA.LadderEditor.Compare
{
	[TypeGuid("{B6CF713C-B580-4B8C-A2DD-8154FDD6B8E1}")]
	public class LadderTransitionEmbeddedDiffViewFactory :
		AbstractLadderEmbeddedDiffViewerWithoutDeclPartFactory<LadderTransitionImplementationObjectProvider, ITransitionEmbeddedDiffViewer, ITransitionObject>
	{
		protected override ITransitionEmbeddedDiffViewer CreateDiffViewer()
		{
			return APEnvironment.CreateTransitionEmbeddedDiffViewer();
		}
		
		protected override void InitializeHostDiffViewer(
			ITransitionEmbeddedDiffViewer diffViewer,
			ILadderEmbeddedDiffViewer implementationDiffViewer)
		{
			// This is the same hand-over as in the other ladder factories: the host is initialized
			// from the ladder viewer's loci, options and labels, and it receives that viewer as
			// its last argument.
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
