using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Moq;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The keypad dialogs' ST snippet calls, as the integrated visualization runs them (InputSTUtilityFunctions).</summary>
   public class KeypadInputTests
   {
      private static readonly Type Functions = typeof(IVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.InputSTUtilityFunctions", true);

      /// <summary>A screen-local variable holding the value given; what the call writes back lands in written[0].</summary>
      private static IInputVariable Local(object value, string[] written, object tag = null)
      {
         var variable = new Mock<IVisuOnlineVariable>();
         variable.Setup(v => v.WriteValueAsString(It.IsAny<string>(), It.IsAny<IGlobalContext>())).Callback<string, IGlobalContext>((st, c) => written[0] = st);
         variable.Setup(v => v.WriteValue(It.IsAny<object>(), It.IsAny<IGlobalContext>())).Callback<object, IGlobalContext>((o, c) => written[0] = Convert.ToString(o));
         var varRef = new Mock<ILocalVisualizationVarRef>();
         varRef.Setup(r => r.Value).Returns(value);
         varRef.SetupProperty(r => r.PreparedValue);
         varRef.Setup(r => r.Variable).Returns(variable.Object);
         var input = new Mock<IInputVariable>();
         input.SetupProperty(i => i.OnlineVarRef, varRef.Object);
         input.Setup(i => i.Tag).Returns(tag);
         return input.Object;
      }

      /// <summary>
      /// A snippet that assigns, then types a key with VisuDlg_ProcessChar, then assigns again: the call edits its own
      /// arguments (not the first assignment's variables), and the assignment after it still runs.
      /// </summary>
      [Fact]
      public void AKeypadCallBetweenAssignmentsEditsItsOwnArgumentsAndTheNextAssignmentRuns()
      {
         var callee = new Mock<IExpression>();
         callee.Setup(e => e.ToString()).Returns("VisuDlg_ProcessChar");
         var call = new Mock<ICallExpression>();
         call.Setup(c => c.Callee).Returns(callee.Object);
         call.Setup(c => c.ToString()).Returns("VisuDlg_ProcessChar(stOutputValue, stVariableValue, iCaretPosition, iSelectionStart, iSelectionEnd, 0, '7')");
         string[] first = new string[1], output = new string[1], value = new string[1], caret = new string[1], last = new string[1], none = new string[1];
         IInputVariable[] variables =
         {
            Local("a", first), Local("x", none),
            Local("12", output, call.Object), Local("12", value), Local((short)3, caret), Local((short)3, none), Local((short)3, none), Local((short)0, none), Local("7", none),
            Local("b", last), Local("y", none),
         };
         var arguments = new Mock<IIntegratedVisuInputActionExecuteArguments> { DefaultValue = DefaultValue.Mock };

         new STSnippetInputAction().Execute(arguments.Object, variables, null, new Mock<IIntegratedVisuOnlineManager>().Object);

         Assert.Equal("x", first[0]);
         Assert.Equal("127", value[0]);
         Assert.Equal("127", output[0]);
         Assert.Equal("4", caret[0]);
         Assert.Equal("y", last[0]);
      }

      /// <summary>The exponent key shows the value typed in E notation, whatever decimal separator the culture has.</summary>
      [Fact]
      public void TheExponentFormatSwitchKeepsTheValueInAPointCulture()
      {
         CultureInfo culture = Thread.CurrentThread.CurrentCulture;
         Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
         try
         {
            object[] args = { string.Empty, "1.5", (short)0, (short)0, (short)0, true, false };
            Functions.GetMethod("VisuDlg_ProcessExpFloatFormatSwitch", BindingFlags.Static | BindingFlags.Public).Invoke(null, args);
            Assert.Equal("1.500000E+000", args[1]);
         }
         finally
         {
            Thread.CurrentThread.CurrentCulture = culture;
         }
      }
   }
}
