using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using FolderObject = PELTELOR.ElreVia.DefaultNavigators.FolderObject;
using Xunit;

namespace ObjectNavigators.Tests
{
   public class DefaultNavigatorsTests
   {
      private static readonly Guid FolderObjectFactoryTypeGuid = new Guid("{BA66A801-C738-4176-B072-DFE26ACE36D3}");

      /// <summary>
      /// Job: the component manager creates the folder factory by its type guid, the factory creates the
      /// default navigators' folder object, and the folder allows any parent and children.
      /// </summary>
      [Fact]
      public void FolderFactoryCreatesFolderThatAllowsAnyRelationship()
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(FolderObjectFactoryTypeGuid);
         IObject folder = factory.Create();

         Assert.IsType<FolderObject>(folder);
         Assert.Equal(typeof(FolderObject), factory.ObjectType);
         Assert.Equal((int)IntegrityChangesState.None, ((FolderObject)folder).CheckRelationships(null, new IObject[0]));
      }
   }
}
