// Written for the build: the row data of the sequencer's sequence grid, as its value cell reads it
// from the row's Tag (no part holds the grid): one parameter per sequence column.
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Sequencer
{
    public class SequencesGridRow
    {
        public IList<IParameter> ParameterSequences { get; } = new List<IParameter>();
    }

    /// <summary>The row data of the sequencer's segment grid: one parameter per segment column.</summary>
    public class SegmentsGridRow
    {
        public IList<IParameter> ParameterSequences { get; } = new List<IParameter>();
    }
}
