/*
 * Holds GUID strings as constants so they can be attribute arguments.
 */
namespace PELTELOR.ElreVia.Breakpoints
{
    internal partial class BreakpointGuids
    {
        public const string CallstackViewTestAutomationSupport = "cccccccc-057f-471d-beaa-c7dce423beb5";
    }
}
