/*
 * Top-level "Motion drives" category with number -1. Its TypeGuid is the parent GUID that the axis
 * and encoder categories return.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode
{
    [TypeGuid("{AE766AED-E319-44A5-B4DA-EF751C9FC6F4}")]
    public class MotionNodeDeviceCategoryParent : IDeviceCategory
    {
        public int Category => -1;

        /// <summary>
        /// Guid.Empty gives this category no parent of its own.
        /// </summary>
        public Guid ParentDeviceCategory => Guid.Empty;

        public string Name => "Motion drives";

        public string Description => "Motion drives";

        public Icon SmallIcon => Properties.Resources.RealAxis_16x16;

        /// <summary>
        /// Reuses the small icon.
        /// </summary>
        public Icon LargeIcon => SmallIcon;
    }
}
