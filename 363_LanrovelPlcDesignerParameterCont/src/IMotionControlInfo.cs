namespace Lanrovel.Engineering.DeviceIPC.Contracts
{
   /// <summary>
   /// Describes a motion diagnostic or setting control of a function block type
   /// (see ILanrovelParameter.GetLanrovelMotionDiagnosticControl / GetLanrovelMotionSettingControls):
   /// the name its menu entry shows, whether it fits the motion library of a menu node, and the control itself.
   /// Declared by no part; its members are the ones the motion settings pages (433, 458) call.
   /// </summary>
   public interface IMotionControlInfo
   {
      /// <summary>The text of the control's entry in the motion menu.</summary>
      string DisplayName { get; }

      /// <summary>True when the control can be offered for a node of this motion library and version.</summary>
      bool CheckDialog(string libraryName, string libraryVersion);

      /// <summary>A new control, to be initialized by the motion settings page.</summary>
      IMotionControl GetControl();
   }
}
