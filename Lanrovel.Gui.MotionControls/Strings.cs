namespace Lanrovel.Gui.MotionControls
{
    /// <summary>
    /// The texts of the motion control pages.
    /// </summary>
    internal static class Strings
    {
        public const string Overview = "Overview";
        public const string Parameters = "Parameters";
        public const string Parameter = "Parameter";
        public const string Value = "Value";
        public const string Unit = "Unit";
    }
}
