namespace Lanrovel.Engineering.DeviceIPC.Contracts
{
   /// <summary>
   /// Describes a motion diagnostic or setting control of a function block type
   /// (see ILanrovelParameter.GetLanrovelMotionDiagnosticControl / GetLanrovelMotionSettingControls).
   /// No part declares it; the parts in the build call none of its members.
   /// </summary>
   public interface IMotionControlInfo
   {
   }
}
