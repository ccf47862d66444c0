using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The element model's element creators, created by the host's component manager.</summary>
   [Collection(InstalledElementsFixture.Collection)]
   public class ElementCreatorTests
   {
      private static readonly Guid CreatorFactoryGuid = new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}");

      public ElementCreatorTests(InstalledElementsFixture installed)
      {
      }

      /// <summary>
      /// With the lamp element installed in the test repository's profile and a project open, the creator factory the
      /// host creates gives the lamp's creator; the element it creates has the installed type and the background image
      /// chosen on the creator, and a creator made from that element reads the image back.
      /// </summary>
      [Fact]
      public void TheLampCreatorCreatesAnElementOfTheInstalledTypeAndACreatorOfTheElementReadsItBack()
      {
         var factory = (IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(CreatorFactoryGuid);
         var lamp = (ILampCreator)factory.CreateInstance(InstalledElementsFixture.CreatorLampTypeName);
         lamp.BackgroundImage = VisuEnumBackgroundImage.Red;
         var elem = (GenericVisualElem)lamp.CreateVisualElement("Lamp1");

         Assert.Equal(InstalledElementsFixture.CreatorLampTypeName, elem.TypeName);
         Assert.Equal("Element-Lamp-Lamp1-Red", elem.GetVisualElemMember("m_Background.m_stBitmapID").Value);
         var filled = (ILampCreator)factory.CreateInstance(elem);
         Assert.Equal(VisuEnumBackgroundImage.Red, filled.BackgroundImage);
      }

      /// <summary>An element type that has no creator is refused.</summary>
      [Fact]
      public void AnElementTypeWithoutCreatorIsRefused()
      {
         var factory = (IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(CreatorFactoryGuid);
         Assert.Throws<ArgumentException>(() => factory.CreateInstance("VisuFbElemNoSuchElement"));
      }
   }
}
