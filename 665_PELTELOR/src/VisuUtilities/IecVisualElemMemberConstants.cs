namespace VisuUtilities
{
    /// <summary>
    /// Member names emitted into every generated visual element; they must match the generator's
    /// declarations.
    /// </summary>
    static class IecVisualElemMemberConstants
    {
        /// <summary>
        /// This is the member variable that is created by the code generation in each visu element.
        /// Is used, when the visu-element generates input to responses to forwards, but does not override RequestInputValue
        /// </summary>
        public const string InputHandler = "m_pInputHandler";
        public const string FrameReferences = "m_References";
        public const string StaticAngle = "m_iAngle";
        public const string StaticPositionAngle = "m_StaticPosition.m_iAngle";
        /// <summary>
        /// Call to this method is only generated, when the visu element does not need input values and
        /// does not overwrite ReqeustInputValue nor RequestInputValueEx
        /// </summary>
        public const string ForwardInputs = "ForwardInputs";
    }
}
