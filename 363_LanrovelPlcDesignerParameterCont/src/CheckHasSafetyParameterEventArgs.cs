/*
 * Carries one device, fixed at construction, to handlers of a safety check; its two flags start
 * false and handlers may set them.
 */
using System;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
    public class CheckHasSafetyParameterEventArgs : EventArgs
    {
        public bool HasSafety { get; set; }
        public bool IsSafetyMotionDrive { get; set; }
        public Lanrovel.PlcDesigner.LESAdapter.Contracts.ILesDevice LesDevice { get; }

        public CheckHasSafetyParameterEventArgs(Lanrovel.PlcDesigner.LESAdapter.Contracts.ILesDevice lesDevice)
        {
            LesDevice = lesDevice;
        }
    }
}
