/*
 * Carries one settable profile feature flag: whether Hall devices are supported.
 */
using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
    public class ProfileFeatures
    {
        public bool SupportOfHallDevices
        {
            get;
            set;
        }
    }
}
