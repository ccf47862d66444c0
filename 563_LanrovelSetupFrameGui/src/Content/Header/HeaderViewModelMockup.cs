/*
 * Turns the internal-test header state on while supplying no controller.
 */
namespace Lanrovel.Setup.Frame.Gui.Content.Header
{
    internal class HeaderViewModelMockup : HeaderViewModel
    {
        public HeaderViewModelMockup()
            : base(null)
        {
        }

        public override bool ShowInternalTestState => true;
    }
}
