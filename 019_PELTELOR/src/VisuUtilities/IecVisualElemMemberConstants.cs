namespace VisuUtilities
{
    /// <summary>
    /// Class to hide the IEC members in the UI guided programming.
    /// </summary>
    internal static class IecVisualElemMemberConstants
    {
        /// <summary>
        /// The input handler member of VisuFbElemBase
        /// </summary>
        public const string InputHandler = "m_pInputHandler";

        /// <summary>
        /// The reference member of VisuFbElemBase
        /// </summary>
        public const string FrameReferences = "m_References";

        /// <summary>
        /// The angle member of VisuFbElemBase
        /// Attention: Designed for usage in sort method of children.
        /// </summary>
        public const string StaticAngle = "m_iAngle";

        /// <summary>
        /// The angle member of VisuFbElemBase (w.r.t. the static position)
        /// Attention: Existance check needed.
        /// </summary>
        public const string StaticPositionAngle = "m_StaticPosition.m_iAngle";

        /// <summary>
        /// The ForwardInputs IEC member of VisuFbElemEventTable.
        /// </summary>
        public const string ForwardInputs = "ForwardInputs";
    }
}
