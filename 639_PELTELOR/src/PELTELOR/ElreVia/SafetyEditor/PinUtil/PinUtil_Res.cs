// The pin utilities' strings (the texts of a pin's state and of the boot application's and pin's info labels).
// No part held them: a resource class in the form of the part's other designers, the strings named after their
// keys in PinUtil_Res.resx.
namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
   internal class PinUtil_Res
   {
      private static global::System.Resources.ResourceManager resourceMan;

      internal static global::System.Resources.ResourceManager ResourceManager
      {
         get
         {
            if (object.ReferenceEquals(resourceMan, null))
            {
               resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.SafetyEditor.PinUtil.PinUtil_Res", typeof(PinUtil_Res).Assembly);
            }
            return resourceMan;
         }
      }

      internal static string BootAppInfoComment
      {
         get { return ResourceManager.GetString("BootAppInfoComment"); }
      }

      internal static string BootAppInfoDLDate
      {
         get { return ResourceManager.GetString("BootAppInfoDLDate"); }
      }

      internal static string BootAppInfoExecVersion
      {
         get { return ResourceManager.GetString("BootAppInfoExecVersion"); }
      }

      internal static string BootAppInfoName
      {
         get { return ResourceManager.GetString("BootAppInfoName"); }
      }

      internal static string InWork
      {
         get { return ResourceManager.GetString("InWork"); }
      }

      internal static string PinInfoLabelCrc
      {
         get { return ResourceManager.GetString("PinInfoLabelCrc"); }
      }

      internal static string PinInfoLabelLastChange
      {
         get { return ResourceManager.GetString("PinInfoLabelLastChange"); }
      }

      internal static string PinInfoLabelName
      {
         get { return ResourceManager.GetString("PinInfoLabelName"); }
      }

      internal static string PinInfoLabelRev
      {
         get { return ResourceManager.GetString("PinInfoLabelRev"); }
      }
   }
}
