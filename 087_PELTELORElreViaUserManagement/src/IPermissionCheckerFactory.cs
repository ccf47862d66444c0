using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
   /// <summary>
   /// Represents an object that creates instances of IPermissionChecker objects
   /// </summary>
   [ReleasedInterface]
   public interface IPermissionCheckerFactory
   {
      /// <summary>
      /// Name of the permission checker factory
      /// </summary>
      string Name { get; }

      /// <summary>
      /// Creates a new instance of an IPermissionChecker object
      /// </summary>
      /// <returns>The new instance</returns>
      IPermissionChecker Create();
   }
}
