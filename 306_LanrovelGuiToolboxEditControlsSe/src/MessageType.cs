namespace Lanrovel.GuiToolbox.EditControls.Search
{
    /// <summary>
    /// Why a searched parameter cannot be shown; selects the text of the search box's notice.
    /// </summary>
    public enum MessageType
    {
        ParameterNotVisible,

        ParameterCurrentlyNotVisible
    }
}
