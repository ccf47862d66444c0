/*
 * Checks the SelectionState extension methods. AddFlag and RemoveFlag return the changed value,
 * ContainsAll holds only when every given flag is set, and MissesFlag holds once Partial is gone
 * from Partial and Full.
 */
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Xunit;

namespace Motion.Tests
{
    public class PresenterContractsTests
    {
        [Fact]
        public void SelectionFlagsAreAddedAndRemovedBitwise()
        {
            SelectionState state = SelectionState.None.AddFlag(SelectionState.Partial).AddFlag(SelectionState.Full);
            Assert.True(state.ContainsAll(SelectionState.Partial | SelectionState.Full));

            state = state.RemoveFlag(SelectionState.Partial);
            Assert.True(state.MissesFlag(SelectionState.Partial | SelectionState.Full));
            Assert.True(state.ContainsAll(SelectionState.Full));
        }
    }
}
