namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Actions that can be taken on the clipboard
    /// </summary>
    public enum ClipboardAction
    {
        /// <summary>
        /// Data is cut to the clipboard
        /// </summary>
        Cut = 0,

        /// <summary>
        /// Data is copied to the clipboard
        /// </summary>
        Copy = 1
    }
}
