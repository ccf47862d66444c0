namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    /// <summary>
    /// Calculate the position for XYChart Editors with given parameters.
    /// </summary>
    static class EditorPositionCalculator
    {
        /// <summary>
        /// Layout of the 16-bit position: bits 0–8 hold the EXYCodeGenPosition value (0–511), and
        /// bits 9–15 hold the aux index (0–127).
        /// </summary>
        private const int SHIFT_CONTEXT = 9;
        private const ushort MASK_GET_VAR = 0x1ff; // 511 = 0b_1_1111_1111
        private const ushort MASK_GET_CONTEXT = 0x7f; // 127

        private const int OFF_CURVE = 0x0; // 0d_000_0000
        /// <summary>
        /// Aux indices 64–127 mark axes and 0–63 mark curves, so a curve index must stay below 64
        /// or it decodes as an axis.
        /// </summary>
        private const int OFF_AXIS = 0x040; // 64d_100_0000

        /// <summary>
        /// Create the position with editor position storage id and auxIndex
        /// </summary>
        /// <param name="editorPosition">The editor position enumeration..</param>
        /// <param name="auxIndex">
        /// auxilary index for the context information that can tell details of position to bring.
        /// i.e. OFF_CURVE + index in list to select, or OFF_AXIS + index in list to select, ...
        /// </param>
        /// <returns>编码后代码位值</returns>
        public static ushort CalculatePosition(EXYCodeGenPosition editorPosition, int auxIndex)
        {
            // The ushort cast cuts off bits above 16: aux 128 shifts to 65536 and becomes 0. An
            // editorPosition above 511 would overlap the aux bits.
            ushort position = (ushort)((ushort)editorPosition | ((ushort)auxIndex << SHIFT_CONTEXT));
            return position;
        }

        /// <summary>
        /// Calculate editor position and AuxIndex from code position with a bit operation.
        /// </summary>
        /// <param name="position">位置值</param>
        /// <param name="auxIndex">输出的<see cref="auxIndex"/>.</param>
        /// <returns>编辑器打开位置的位枚举值</returns>
        public static EXYCodeGenPosition DetermineEditorPosition(ushort position, out int auxIndex)
        {
            auxIndex = -1;
            int var = position &  MASK_GET_VAR;
            // Example: axis 2 at position 5 encodes as (66 << 9) | 5 = 33797; decoding gives 33797
            // & 511 = 5 and 33797 >> 9 = 66.
            ushort aux =  (ushort)((position) >> SHIFT_CONTEXT);
            auxIndex =  (ushort)(aux & MASK_GET_CONTEXT);
            // Removes the axis offset, so 66 becomes 2. auxIndex alone therefore does not say
            // whether it came from a curve or an axis.
            if (auxIndex >= OFF_AXIS)
                auxIndex -= OFF_AXIS;

            return (EXYCodeGenPosition)var;
        }

        /// <summary>
        /// Calculates the editor position for curve.
        /// </summary>
        /// <param name="editorPosition">The editor position.</param>
        /// <param name="curve">The curve.</param>
        /// <returns>Position Value after the Operation.</returns>
        public static ushort CalculatePositionForCurve(EXYCodeGenPosition editorPosition, int curve)
        {
            return CalculatePosition(editorPosition, (int)(curve));
        }

        /// <summary>
        /// Calculates the editor position for axis.
        /// </summary>
        /// <param name="editorPosition">The editor position.</param>
        /// <param name="axis">The axis.</param>
        /// <returns>Position value after the Operation.</returns>
        public static ushort CalculatePositionForAxis(EXYCodeGenPosition editorPosition, int axis)
        {
            return CalculatePosition(editorPosition, (int)(axis + OFF_AXIS));
        }

        /// <summary>
        /// check whether the position is in config page.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns>in config page is true; otherwise false.</returns>
        public static bool IsInConfigPage(ushort position)
        {
            // Only the low nine bits count; position values of 50 and above are treated as
            // config-page positions.
            return (int)(position & MASK_GET_VAR) >= 50;
        }
    }
}
