using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// Represents the information to display a variable name in a grid cell
    /// </summary>
    internal class CellVariableData
    {
        /// <summary>
        /// Immutable; every value is fixed in the constructor.
        /// </summary>
        internal Icon Icon { get; }
        internal string Name { get; }
        internal Color ForeColor { get; }
        internal Color BackColor { get; }
        internal bool Bold { get; }

        internal CellVariableData(Icon icon, string name, Color foreColor, Color backColor, bool bold)
        {
            this.Name = name;
            this.Icon = icon;
            this.ForeColor = foreColor;
            this.BackColor = backColor;
            this.Bold = bold;
        }

        /// <summary>
        /// Used for sorting as string
        /// </summary>
        public override string ToString() { return Name; }
    }
}
