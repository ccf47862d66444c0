// Stand-in for the IDE platform's project and object-permission types (the platform host is not
// rebuilt): what the user management's permission errors name. Called members only.
namespace PELTELOR.ElreVia.Core
{
   /// <summary>
   /// A project open in the host.
   /// </summary>
   [Components.ReleasedInterface]
   public partial interface IProject
   {
      /// <summary>The project's id as text.</summary>
      string Id { get; set; }

      /// <summary>The full path of the project file.</summary>
      string Path { get; set; }
   }

   /// <summary>
   /// What is done with an object whose permission is checked.
   /// </summary>
   public enum ObjectPermissionKind
   {
      View,
      Modify,
      Remove,
      AddRemoveChildren,
      Read,
      Compare
   }
}
