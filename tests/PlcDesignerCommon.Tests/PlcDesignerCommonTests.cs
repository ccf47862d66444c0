/*
 * Checks three helpers of the common library and one host lookup: the text and colour picked for
 * an IO module error number, the range check of the parameter text box, and creating a message
 * category through the component manager by its type guid. Each test builds its subject directly
 * and asserts on the state it exposes afterwards.
 */
using System;
using System.Drawing;
using Lanrovel.PlcDesigner.Common;
using Lanrovel.PlcDesigner.Common.Gui;
using Lanrovel.PlcDesigner.Common.IoModules;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using Xunit;

namespace PlcDesignerCommon.Tests
{
   public class PlcDesignerCommonTests
   {
      [Fact]
      public void IoModuleErrorNumbersGetTheirSeverityBandTextAndColour()
      {
         // WriteErrorMessage writes its result through both ref arguments, so this one pair is
         // reused and each assert reads the result of the call just before it.
         string text = null;
         Color color = Color.Empty;

         // The calls below step through the severity bands: 0 gets "No error" and the ok colour,
         // 11 a WARNING in orange, 100 an ERROR in the error colour, and 171 a FATAL text with a
         // generic message.
         HelperIoModules.WriteErrorMessage(0, ref text, ref color);
         Assert.Equal("No error", text);
         Assert.Equal(HelperIoModules.MessageColorOk, color);

         HelperIoModules.WriteErrorMessage(11, ref text, ref color);
         Assert.Equal("WARNING 11: The number of entries provided in slicecfg.txt exceeds the array size", text);
         Assert.Equal(Color.Orange, color);

         HelperIoModules.WriteErrorMessage(100, ref text, ref color);
         Assert.StartsWith("ERROR 100: Array gains more entries", text);
         Assert.Equal(HelperIoModules.ErrorMessageColor, color);

         HelperIoModules.WriteErrorMessage(171, ref text, ref color);
         Assert.Equal("FATAL 171: Unknown error", text);
      }

      [Fact]
      public void ParameterTextBoxKeepsTheLastValueWithinTheLimits()
      {
         using (var box = new TextBoxElreViaStyle())
         {
            // The limits are IEC hex literals, 16#0 to 16#FF (0 to 255), with 16#10 as the start
            // value, so 200 is accepted and 300 is not.
            box.InitWithCheck("UINT", "16#0", "16#FF", "16#10", true);
            Assert.True(box.IsValid);

            box.Text = "200";
            Assert.True(box.IsValid);
            Assert.Equal("200", box.Text);

            // A value out of range is refused: Text keeps the last valid value (200), while
            // CurrentDisplayText still shows what was typed (300).
            box.Text = "300";
            Assert.False(box.IsValid);
            Assert.Equal("200", box.Text);
            Assert.Equal("300", box.CurrentDisplayText);
         }
      }

      [Fact]
      public void ByteParameterTextBoxRefusesAValueBeyondItsLimits()
      {
         using (var box = new TextBoxElreViaStyle())
         {
            // A BYTE box limited to 0 to 100 with start value 10. Since no valid value was entered
            // after that, a refused 200 leaves Text at the start value 10.
            box.InitWithCheck("BYTE", "0", "100", "10");

            box.Text = "200";
            Assert.False(box.IsValid);
            Assert.Equal("10", box.Text);
         }
      }

      [Fact]
      public void HostCreatesThePlcDesignerMessageCategoryByItsTypeGuid()
      {
         var category = ComponentManager.Singleton.CreateInstance<IMessageCategory>(new Guid("{41C00236-DACD-4fed-A338-7988CA58918C}"));
         Assert.IsType<XMessageCategory>(category);
         Assert.Equal("NeueCategory2", category.Text);
      }
   }
}
