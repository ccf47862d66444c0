using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Adds the permission key written to the export file.
   /// </summary>
   [ReleasedInterface]
   public interface IPermission3 : IPermission2
   {
      /// <summary>
      /// Permission id as string which can appear in CmpUserManagement.xml
      /// </summary>
      string ExportKey { get; }
   }
}
