/*
 * Checks the generic value factory obtained through the component manager. It covers bool values
 * that parse TRUE/FALSE text, integer subranges with inclusive bounds, and enumerations that
 * accept a value name or its number, together with the messages that validation failures return.
 */
using System;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace GenericValue.Tests
{
   public class GenericValueTests
   {
      /// <summary>
      /// Creates the factory by its component GUID and asserts the concrete GenericValueFactory
      /// type, so a different registration fails here before any value check.
      /// </summary>
      private static IGenericValueFactory Factory()
      {
         var factory = ComponentManager.Singleton.CreateInstance<IGenericValueFactory>(new Guid("{B9E19460-423E-4fc7-A67B-0463B777A9A6}"));
         Assert.IsType<GenericValueFactory>(factory);
         return factory;
      }

      [Fact]
      public void FactoryMakesABoolValueThatReadsItsText()
      {
         IBoolValue value = Factory().CreateBool();
         value.Value = "TRUE";
         Assert.True(value.TypedValue);
         Assert.Equal("BOOL", value.TypeText);

         // Text other than TRUE or FALSE is kept as typed, but it reads as false and fails
         // validation.
         value.Value = "17";
         Assert.False(value.TypedValue);
         Assert.Equal("17", value.Value);
         string stMessage;
         Assert.False(value.Validate(out stMessage));
         Assert.Equal("The value must be TRUE or FALSE.", stMessage);
      }

      [Fact]
      public void SubrangeValueChecksTheBoundsAndSigns()
      {
         IGenericValueFactory factory = Factory();
         var template = (ISubrangeValueTemplate)factory.CreateTemplate(typeof(ISubrangeValueTemplate));
         template.BaseType = "INT";
         template.LowerBound = -5;
         template.UpperBound = 10;
         ISubrangeValue value = factory.Create(template);

         string stMessage;
         // Both bounds are inclusive: -5 and 10 pass, while 11 and -6 fail with the subrange
         // message.
         Assert.True(value.Validate("-5", out stMessage));
         Assert.True(value.Validate("10", out stMessage));
         Assert.False(value.Validate("11", out stMessage));
         Assert.Equal("The value lies outside the subrange.", stMessage);
         Assert.False(value.Validate("-6", out stMessage));
         Assert.False(value.Validate("abc", out stMessage));
         Assert.Equal("The value must be an integer.", stMessage);

         value.Value = "-3";
         Assert.Equal(-3, value.LongValue);
      }

      [Fact]
      public void EnumValueTakesNamesAndTheirNumbers()
      {
         IGenericValueFactory factory = Factory();
         var template = (IEnumValueTemplate)factory.CreateTemplate(typeof(IEnumValueTemplate));
         template.TemplateGuid = Guid.NewGuid();
         template.BaseType = "INT";
         template.Add("Red", 1, null);
         template.Add("Green", -2, null);
         IEnumValue value = factory.Create(template);

         // Names match regardless of case until CaseSensitive is set, as the last assertion shows;
         // a number selects the value with that number.
         value.Value = "green";
         Assert.Equal(-2, value.LongValue);
         value.Value = "1";
         Assert.Equal(1, value.LongValue);
         // Index 1 is the second name added, Green.
         Assert.Equal("Green", value.GetDisplayIdentifierAt(1));

         string stMessage;
         Assert.True(template.Validate("-2", out stMessage));
         // 3 is a number that no name has, so it gets a different message from Blue, which is
         // neither a name nor a number.
         Assert.False(template.Validate("3", out stMessage));
         Assert.Equal("No value of the enumeration has this number.", stMessage);
         Assert.False(template.Validate("Blue", out stMessage));
         Assert.Equal("The value is neither a value name of the enumeration nor a number.", stMessage);
         template.CaseSensitive = true;
         Assert.False(template.IsSymbolicValue("green"));
      }
   }
}
