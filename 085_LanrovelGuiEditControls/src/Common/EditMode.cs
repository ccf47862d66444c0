namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// How an edit control lets its parameter value be changed.
    /// </summary>
    public enum EditMode
    {
        /// <summary>Editable when the parameter has write access.</summary>
        FreeValueEdit,

        /// <summary>Read-only, whatever the parameter allows.</summary>
        ReadOnlyFromAll
    }
}
