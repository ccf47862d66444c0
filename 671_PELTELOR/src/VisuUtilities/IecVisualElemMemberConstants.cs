namespace VisuUtilities
{
    internal static class IecVisualElemMemberConstants
    {
        /// <summary>
        /// Path to the @inputhandler member in the structure <see cref="IecStructureNames.Font"/>, @inputhandler requires ;, otherwise a correcion is required.
        /// </summary>
        public const string InputHandler = "m_pInputHandler";

        /// <summary>
        /// Path to the member <see cref="HtmlVisuElems.FrameReferences"/>
        /// </summary>
        public const string FrameReferences = "m_References";

        /// <summary>
        /// Path to the member that gives the static angle of a given object
        /// </summary>
        public const string StaticAngle = "m_iAngle";

        /// <summary>
        /// Path to the member that gives the static position angle of a given object
        /// </summary>
        public const string StaticPositionAngle = "m_StaticPosition." + StaticAngle;

        /// <summary>
        /// Path to the member INT that signals that the inpus must be forwarded to daughter objects. Only for CompositeObject, i.e. the <see cref="HtmlVisuElems.GroupBox"/> and the <see cref="HtmlVisuElems.Frame"/>.
        /// </summary>
        public const string ForwardInputs = "ForwardInputs";
    }
}
