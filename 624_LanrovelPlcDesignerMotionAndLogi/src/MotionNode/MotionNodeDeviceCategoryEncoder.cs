/*
 * Device category for encoders, numbered 10001, nested under the motion drives category next to
 * the axis category.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode
{
    [TypeGuid("{50D4B8DD-6E96-46C7-954C-052DF48F12E4}")]
    public class MotionNodeDeviceCategoryEncoder : IDeviceCategory
    {
        public int Category => 10001;

        /// <summary>
        /// This GUID matches the TypeGuid of MotionNodeDeviceCategoryParent.
        /// </summary>
        public Guid ParentDeviceCategory => new Guid("AE766AED-E319-44A5-B4DA-EF751C9FC6F4");

        public string Name => "Encoder";

        public string Description => "Encoder";

        public Icon SmallIcon => Properties.Resources.Feedback_16x16;

        /// <summary>
        /// Reuses the small icon.
        /// </summary>
        public Icon LargeIcon => SmallIcon;
    }
}
