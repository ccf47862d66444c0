using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>
   /// The element creators as the visual editor's wizards use them, through the creator contracts (the lamp's
   /// variable, the toggle and tap inputs of the complex input factory).
   /// </summary>
   [Collection(InstalledElementsFixture.Collection)]
   public class WizardCreatorContractTests
   {
      private static readonly Guid CreatorFactoryGuid = new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}");
      private static readonly Guid ComplexInputCreatorFactoryGuid = new Guid("{A5EABA99-3712-4780-9C10-937FC16A5BDF}");

      public WizardCreatorContractTests(InstalledElementsFixture installed)
      {
      }

      /// <summary>
      /// The wizards' lamp: the variable set through the boolean element contract is the element's variable, and a
      /// creator of that element reads it back.
      /// </summary>
      [Fact]
      public void TheLampsVariableSetThroughTheBooleanElementContractIsTheElementsVariable()
      {
         var factory = (IVisualElemCreatorFactory)ComponentManager.Singleton.CreateInstance(CreatorFactoryGuid);
         var lamp = (IBooleanElementCreator)factory.CreateInstance(InstalledElementsFixture.CreatorLampTypeName);
         lamp.Variable = "PLC_PRG.bLamp";
         var elem = (GenericVisualElem)((IVisualElemCreator)lamp).CreateVisualElement("Lamp2");

         Assert.Equal("PLC_PRG.bLamp", elem.GetVisualElemMember("m_pVariable..pVariable").Value);
         Assert.Equal("PLC_PRG.bLamp", ((IBooleanElementCreator)factory.CreateInstance(elem)).Variable);
      }

      /// <summary>
      /// The complex input factory the host creates gives the toggle and tap inputs' creators by their names (ordinal,
      /// case-sensitive) and refuses any other name.
      /// </summary>
      [Fact]
      public void TheComplexInputFactoryGivesTheToggleAndTapCreatorsAndRefusesOtherNames()
      {
         var factory = (IComplexInputCreatorFactory)ComponentManager.Singleton.CreateInstance(ComplexInputCreatorFactoryGuid);

         Assert.Equal("Visu_ToggleInput", Assert.IsAssignableFrom<IToggleCreator>(factory.CreateInstance("Visu_ToggleInput")).ImplementationName);
         Assert.Equal("Visu_TapInput", Assert.IsAssignableFrom<ITapCreator>(factory.CreateInstance("Visu_TapInput")).ImplementationName);
         Assert.Throws<ArgumentException>(() => factory.CreateInstance("visu_toggleinput"));
      }
   }
}
