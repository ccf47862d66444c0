namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    ///     options for selection of parameters
    /// </summary>
    public enum ParameterSelectionMode
    {
        /// <summary>
        ///     no selection of parameters possible
        /// </summary>
        None,

        /// <summary>
        ///     allows selection of only single parameter
        /// </summary>
        Single,

        /// <summary>
        ///     allows selection of multiple parameters
        /// </summary>
        Multiple
    }
}
