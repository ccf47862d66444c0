/*
 * Sets the busy flag and then the display text on the IStatusBarSetter given at construction, both
 * in one call.
 */
namespace Lanrovel.ApplicationLoader
{
    public class StatusBarHelper
    {
        private readonly IStatusBarSetter statusSetter;

        public StatusBarHelper(IStatusBarSetter statusBarSetter)
        {
            this.statusSetter = statusBarSetter;
        }

        public void StatusOnOff(bool onOff, string display)
        {
            this.statusSetter.StatusBusyOnOff = onOff;
            this.statusSetter.StatusDisplayText = display;
        }
    }
}
