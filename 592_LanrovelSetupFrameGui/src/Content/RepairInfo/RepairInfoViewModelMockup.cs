/*
 * A subclass built with a null controller and version helper whose Product returns fixed text.
 */
namespace Lanrovel.Setup.Frame.Gui.Content.RepairInfo
{
  internal class RepairInfoViewModelMockup : RepairInfoViewModel
  {
    public RepairInfoViewModelMockup()
        : base(null, null)
    {
    }

    public override string Product => "Product 2.4.5.666.7.8";
  }
}
