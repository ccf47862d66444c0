/*
 * Event data for a selectable parameter set change, naming the LES device, set number and display
 * text, all read-only after construction.
 */
using System;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.SelectableParameterSets
{
    class SelectableParameterSetChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Arguments are stored unchecked, so null or any int passes through.
        /// </summary>
        public SelectableParameterSetChangedEventArgs(ILesDevice lesDevice, int paramSetNumber, string displayText)
        {
            LesDevice = lesDevice;
            ParamSetNumber = paramSetNumber;
            DisplayText = displayText;
        }

        public ILesDevice LesDevice { get; }
        public int ParamSetNumber { get; }
        public string DisplayText { get; }
    }
}
