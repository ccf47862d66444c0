// Stand-in for the host's generic object service contracts, which the object manager (596) implements with its factory
// (created by the component manager by its type guid). No part calls a member of the service, so it declares none.
namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>A service bound to a type of generic object.</summary>
   public interface IGenericObjectService
   {
   }

   /// <summary>Creates the generic object service of a type.</summary>
   public interface IGenericObjectServiceFactory
   {
      IGenericObjectService Create(System.Type type);
   }
}
