/*
 * Holds IEC visual element member names; StaticPositionAngle is a dotted path to the angle inside
 * the static position member.
 */
namespace VisuUtilities
{
	static class IecVisualElemMemberConstants
	{
        public const string InputHandler = "m_pInputHandler";
        public const string FrameReferences = "m_References";
        public const string StaticAngle = "m_iAngle";
        public const string StaticPositionAngle = "m_StaticPosition.m_iAngle";
        public const string ForwardInputs = "ForwardInputs";
	}
}
