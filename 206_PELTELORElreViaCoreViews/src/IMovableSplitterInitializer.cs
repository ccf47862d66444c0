/*
 * Initializes a view's movable splitter from two proposals: a position and ratio from options,
 * which are nullable and so may be absent, and a non-nullable position and ratio from the
 * implementation; the bool result reports the outcome.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedInterface]
	public interface IMovableSplitterInitializer
	{
		bool Initialize (IViewHasMovableSplitter view, MovableSplitterPosition? positionProposalFromOptions, double? ratioProposalFromOptions, MovableSplitterPosition positionProposalFromImplementation, double ratioProposalFromImplementation);
	}
}
