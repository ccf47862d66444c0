namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Constants for InputActions.
    /// </summary>
    public abstract class InputConstants
    {
        /// <summary>
        /// Name of the client data parameter in input actions.
        /// </summary>
        public const string ClientDataInInputAction = "pClientData";
        /// <summary>
        /// Event value changed string value.
        /// </summary>
        public const string OnValueChanged = "OnValueChanged";
    }
}
