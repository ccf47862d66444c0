/*
 * Supplies embedded diff viewers for action objects that embed only a ladder implementation.
 * APEnvironment builds the action host viewer, and the base class pairs it with a ladder viewer
 * fed by the action provider.
 */
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ELREVIA.LadderEditor.Compare
{
	[TypeGuid("{ADE3CD7C-5F4A-4EB5-9E18-D25941930F03}")]
	public class LadderActionEmbeddedDiffViewFactory :
		AbstractLadderEmbeddedDiffViewerWithoutDeclPartFactory<LadderActionImplementationObjectProvider, IActionEmbeddedDiffViewer, IActionObject>
	{
		protected override IActionEmbeddedDiffViewer CreateDiffViewer()
		{
			return APEnvironment.CreateActionEmbeddedDiffViewer();
		}
		
		protected override void InitializeHostDiffViewer(
			IActionEmbeddedDiffViewer diffViewer,
			ILadderEmbeddedDiffViewer implementationDiffViewer)
		{
			// Every value is read back from the already initialized ladder viewer, so the host
			// gets the same loci, options and labels that Create received, plus the ladder viewer
			// itself.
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
