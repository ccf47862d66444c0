/*
 * Declares the "Axes groups" device category with number 10021 and Guid.Empty as its parent, shown
 * with the axis-group icon.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Drawing;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.DeviceCategories
{
    [TypeGuid("{A6DEEB3B-37D5-4668-8265-BCE86DBC4A8A}")]
    public class MotionNodeDeviceCategoryAxesGroup : IDeviceCategory 
    {
        public int Category => 10021;
        public Guid ParentDeviceCategory => Guid.Empty;
        public string Name => "Axes groups";
        public string Description => "Axes groups";
        public Icon SmallIcon => Properties.Resources.AxisGroups_16x16;
        /// <summary>
        /// LargeIcon returns the same 16x16 resource as SmallIcon.
        /// </summary>
        public Icon LargeIcon => SmallIcon;
    }
}
