namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// The status bar of the loader window: a busy indicator and a text.
    /// </summary>
    public interface IStatusBarSetter
    {
        bool StatusBusyOnOff { get; set; }

        string StatusDisplayText { get; set; }
    }
}
