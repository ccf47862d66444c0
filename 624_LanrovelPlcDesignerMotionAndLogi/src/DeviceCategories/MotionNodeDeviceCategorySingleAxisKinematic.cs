/*
 * Declares the "Single axis kinematics" device category with number 10020 and Guid.Empty as its
 * parent, shown with the gantry icon.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Drawing;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.DeviceCategories
{
    [TypeGuid("{4799F941-1012-4C25-8E0F-DF4B4B2F2838}")]
    public class MotionNodeDeviceCategorySingleAxisKinematic : IDeviceCategory
    {
        public int Category => 10020;
        public Guid ParentDeviceCategory => Guid.Empty;
        public string Name => "Single axis kinematics";
        public string Description => "Single axis kinematics";
        public Icon SmallIcon => Properties.Resources.Gantry_16x16;
        /// <summary>
        /// LargeIcon returns the same 16x16 resource as SmallIcon.
        /// </summary>
        public Icon LargeIcon => SmallIcon;
    }
}
