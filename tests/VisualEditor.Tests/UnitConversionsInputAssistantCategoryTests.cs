using System;
using System.IO;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualEditor.Tests
{
   public class UnitConversionsInputAssistantCategoryTests
   {
      private static readonly Guid UnitConversionsCategoryTypeGuid = new Guid("{A63A082D-7687-4C89-BA87-FB7474D78B37}");
      private static readonly Guid UnitConversionObjectFactoryTypeGuid = new Guid("{3017336F-46C2-4D41-B1B6-6D15D5EC4C1E}");

      static UnitConversionsInputAssistantCategoryTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(UnitConversionsInputAssistantCategoryTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // As the host at its start, the plug-ins folder is loaded: the object manager part (596) serves.
         ComponentManager.Singleton.TryCreateInstance(Guid.NewGuid());
      }

      /// <summary>A unit conversion object in a project with one conversion. The host creates the unit conversions
      /// category by its type guid; before it is given an object it lists nothing; given the object it lists the
      /// object's conversions by name, with their conversion type's name.</summary>
      [Fact]
      public void TheCategoryListsTheConversionsOfItsObject()
      {
         var objectMgr = (IObjectManager22)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.CreateProject(Path.GetTempPath(), "Test profile", new Profile());
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(UnitConversionObjectFactoryTypeGuid);
         var obj = Assert.IsAssignableFrom<IUnitConversionObject>(factory.Create());
         var type = new Mock<IConversionType>();
         type.SetupGet(t => t.Name).Returns("Offset and factor");
         type.Setup(t => t.Clone()).Returns(() => type.Object);
         obj.AddConversion(obj.CreateConversion("Torque", type.Object, string.Empty, ConversionCondition.None, string.Empty));
         Guid gdObject = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), obj, "Units", -1);

         var category = Assert.IsAssignableFrom<IUnitConversionInputAssistantCategory>(ComponentManager.Singleton.CreateInstance(UnitConversionsCategoryTypeGuid));
         Assert.Empty(category.GetItems(false, nProject, gdObject));

         category.SetObjectData(nProject, gdObject, "Units");
         IInputAssistantItem item = Assert.Single(category.GetItems(false, nProject, gdObject));
         Assert.Equal("Units", category.Name);
         Assert.Equal("Torque", item.Name);
         Assert.Equal("Offset and factor", item.Type);
      }
   }
}
