#region Using Directives

#region Standard namespaces


using System.Windows.Forms;
#endregion

#endregion

namespace VisuUtilities
{
    /// <summary>
    /// Constants for names of visual element members that need source code from the language model to work properly.
	/// 
	/// The visual element delegate adds the expected IEC code to the language model and references it by these constants.
    /// </summary>
    internal static class IecVisualElemMemberConstants
    {
        /// <summary>
        /// Adds code to call the input handler
        /// </summary>
        public const string InputHandler = "m_pInputHandler";

        /// <summary>
        /// Adds an array of pointers to elements that are defined by name in the description
        /// (if they go inside a tank frame, for example).
        /// </summary>
        public const string FrameReferences = "m_References";

        /// <summary>
        /// Adds code to determine the actual angle of rotation.
        /// </summary>
        public const string StaticAngle = "m_iAngle";

        /// <summary>
        /// Adds code to determine the actual angle of rotation.
        /// </summary>
        public const string StaticPositionAngle = "m_StaticPosition.m_iAngle";

        /// <summary>
        /// If the element has an assigned input action and the assignment resolves to an
		/// element or event, this constant member name is used to hold initialization code that
		/// registers events or a target element at the visualization manager (so that input
		/// forwarding can be performed at runtime).
        /// </summary>
        public const string ForwardInputs = "ForwardInputs";
    }
}
