/*
 * Declares the "Kinematics" device category with number -1 and Guid.Empty as its parent, reusing
 * the axis-group icon.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Drawing;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.DeviceCategories
{
    [TypeGuid("{CC2D4285-F05A-4581-BB64-A847A781212A}")]
    public class MotionNodeDeviceCategoryKinematics : IDeviceCategory
    {
        public int Category => -1;
        public Guid ParentDeviceCategory => Guid.Empty;
        public string Name => "Kinematics";
        public string Description => "Kinematics";
        public Icon SmallIcon => Properties.Resources.AxisGroups_16x16;
        /// <summary>
        /// LargeIcon returns the same 16x16 resource as SmallIcon.
        /// </summary>
        public Icon LargeIcon => SmallIcon;
    }
}
