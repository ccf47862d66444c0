/*
 * Device category for axes, numbered 10000, that is nested under the motion drives category.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode
{
    [TypeGuid("{A474C623-18FC-4F4E-AEF2-893778E88E25}")]
    public class MotionNodeDeviceCategoryAxis : IDeviceCategory
    {
        public int Category => 10000;

        /// <summary>
        /// This GUID equals the TypeGuid of MotionNodeDeviceCategoryParent, which ties the axis
        /// category to that parent.
        /// </summary>
        public Guid ParentDeviceCategory => new Guid("AE766AED-E319-44A5-B4DA-EF751C9FC6F4");

        public string Name => "Axis";

        public string Description => "Axis";

        public Icon SmallIcon => Properties.Resources.RealAxis_16x16;

        /// <summary>
        /// Reuses the small icon.
        /// </summary>
        public Icon LargeIcon => SmallIcon;
    }
}
