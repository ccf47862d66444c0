/*
 * Device category for function connections, numbered 10010, with no parent category.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode
{
    [TypeGuid("{824A06AA-1585-4D81-AC79-D9CF2A5F1324}")]
    public class MotionNodeDeviceCategoryConnInterface : IDeviceCategory
    {
        public int Category => 10010;

        /// <summary>
        /// Guid.Empty names no parent, the same value MotionNodeDeviceCategoryParent returns.
        /// </summary>
        public Guid ParentDeviceCategory => Guid.Empty;

        public string Name => "FunctionsConnection";

        public string Description => "FunctionsConnection";

        public Icon SmallIcon => Properties.Resources.Link;

        /// <summary>
        /// Reuses the small icon.
        /// </summary>
        public Icon LargeIcon => SmallIcon;
    }
}
