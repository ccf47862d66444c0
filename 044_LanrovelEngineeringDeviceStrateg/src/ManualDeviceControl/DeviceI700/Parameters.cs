namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.DeviceI700
{
    using Engineering.Parameter.Contracts.Model;

    /// <summary>
    /// The parameters for the device i700.
    /// </summary>
    internal static class Parameters
    {
        /// <summary>
        /// Gets the index control word.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>Parameter to control axis.</returns>
        public static IndexId GetIndexControlWord(int axis)
        {
            // Each getter shifts its base index by GetAddress. For example, the axis 2 control
            // word is 24640 + 2048 = 26688.
            const int ControlWord = 24640;
            const int IdxControlWord = 0;
            return new IndexId(GetAddress(axis, ControlWord), IdxControlWord);
        }

        /// <summary>
        /// Gets the index cyclic control activation.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>Parameter which indicates whether cyclic control is active.</returns>
        public static IndexId GetIndexCyclicControlActivation(int axis)
        {
            const int IdxCyclicControlActivation = 10276;
            return new IndexId(GetAddress(axis, IdxCyclicControlActivation), 0);
        }

        /// <summary>
        /// Gets the index drive mode.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>Parameter to set/get drive mode.</returns>
        public static IndexId GetIndexDriveMode(int axis)
        {
            const int IdxDriveMode = 10277;
            return new IndexId(GetAddress(axis, IdxDriveMode), 0);
        }

        /// <summary>
        /// Gets the index error code.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>Parameter to get error code.</returns>
        public static IndexId GetIndexErrorCode(int axis)
        {
            const int IdxErrorCode = 24639;
            return new IndexId(GetAddress(axis, IdxErrorCode), 0);
        }

        /// <summary>
        /// Gets the index manual control mode.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="sub">The sub index.</param>
        /// <returns>Parameter to control axis.</returns>
        public static IndexId GetIndexManualControlMode(int axis, int sub)
        {
            // The sub-index is passed through unchanged. Sub-indexes 1, 2, 4 and 5 are used for
            // current, speed, stop wait and keep-alive interval.
            const int IdxManualControlMode = 10294;
            return new IndexId(GetAddress(axis, IdxManualControlMode), sub);
        }

        /// <summary>
        /// Gets the index mode of operation.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>Parameter to set modes of operation.</returns>
        public static IndexId GetIndexModeOfOperation(int axis)
        {
            const int ModeOfOperation = 24672;
            const int IdxModeOfOperation = 0;
            return new IndexId(GetAddress(axis, ModeOfOperation), IdxModeOfOperation);
        }

        /// <summary>
        /// Gets the index rated current.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>Parameter to get rated current.</returns>
        public static IndexId GetIndexRatedCurrentSub1(int axis)
        {
            // Sub-index 1 is fixed. GetElectricalMaxCurrent reads it as a double.
            const int IdxRatedCurrent = 11743;
            const int IdxRatedCurrentSub1 = 1;
            return new IndexId(GetAddress(axis, IdxRatedCurrent), IdxRatedCurrentSub1);
        }

        /// <summary>
        /// Gets the index drive status word.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>Parameter for device status.</returns>
        public static IndexId GetIndexStatusWord(int axis)
        {
            const int StatusWord = 24641;
            const int IdxStatusWord = 0;
            return new IndexId(GetAddress(axis, StatusWord), IdxStatusWord);
        }

        /// <summary>
        /// Gets the address.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="index">The index.</param>
        /// <returns>The parameter address.</returns>
        private static int GetAddress(int axis, int index)
        {
            // Any axis above 1 maps to the same block, so only axes 1 and 2 are distinct.
            const int Axis2OffSet = 2048;

            return index + (axis > 1 ? Axis2OffSet : 0);
        }
    }
}
