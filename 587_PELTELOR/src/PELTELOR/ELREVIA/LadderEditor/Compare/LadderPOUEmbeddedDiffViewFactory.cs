/*
 * Supplies embedded diff viewers for POU objects that embed a declaration and a ladder
 * implementation, pairing the POU host viewer from APEnvironment with a ladder viewer that uses
 * the POU provider.
 */
using PELTELOR.ELREVIA.LadderObjectAP;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ELREVIA.LadderEditor.Compare
{
	[TypeGuid("{825A00D6-28ED-4791-81B0-F5F655B5C51F}")]
	public class LadderPOUEmbeddedDiffViewFactory :
		AbstractLadderEmbeddedDiffViewerWithDeclPartFactory<LadderPOUImplementationObjectProvider, IPOUEmbeddedDiffViewer, IPOUObject>
	{
		protected override IPOUEmbeddedDiffViewer CreateDiffViewer()
		{
			return APEnvironment.CreatePOUEmbeddedDiffViewer();
		}
		
		protected override void InitializeHostDiffViewer(
			IPOUEmbeddedDiffViewer diffViewer,
			ILadderEmbeddedDiffViewer implementationDiffViewer)
		{
			// Host settings come from the initialized ladder viewer rather than from Create's
			// arguments, which the base class does not pass down; the ladder viewer goes in as the
			// final argument.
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
