/*
 * Tests for network-language implementation objects that the host creates from a factory type
 * guid. Most tests write IL lines into network 0 of a new object and call ActivateFBD to convert
 * them into box trees. They then check the trees, the IL kept when a line can't be drawn, and the
 * code the object generates. Others turn a changed diagram back into IL, pick the starting IL
 * lines with a user option, and test availability under the user option and the customization.
 * Options and customization are shared state, so those tests set them back at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.NWLObject;
using Xunit;

namespace NwlObject.Tests
{
   public class NwlObjectTests
   {
      private static readonly Guid FBDFactoryTypeGuid = new Guid("{C2E2244B-C806-41b4-8AD3-7A0E25CE1393}");
      private static readonly Guid ILFactoryTypeGuid = new Guid("{7CED0289-1A1E-4049-AFC8-6B798C73F499}");
      private static readonly Guid ILStatementTypeGuid = new Guid("{6A53A656-0ED2-439d-9798-F11DA86E9F5E}");
      /// <summary>
      /// Sub-keys under the user option root; the tests below write values here and set them back
      /// afterwards.
      /// </summary>
      private const string OptionsSubKey = "{E364D5B6-081C-495e-B183-7B798ACF5144}";
      private const string EnableILSubKey = "{290A2CC1-D3C0-4932-AA7B-E33E0DEC7058}";

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static NwlObjectTests()
      {
         // The static constructor runs before any test of the class, so the folder is set before
         // these tests first use ComponentManager.Singleton.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(NwlObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IOptionKey UserOptions(string stSubKey) =>
         ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.User).CreateSubKey(stSubKey);

      /// <summary>
      /// The IL lines of a network from text, one a line: the operator, then its operand; an operand starting with
      /// ":=", "=>", "(" or ")" has that as its prefix ("EN := bGo").
      /// </summary>
      private static void SetIL(INetworkWithIL network, string stText)
      {
         // A new object's network already holds lines (see the content-option test), so they are
         // removed first and the network ends with exactly the given lines.
         while (network.ILLineCount > 0)
            network.RemoveILLine(0);
         foreach (string stLine in stText.Split('\n'))
         {
            // Group 1 is the operator, group 2 an optional prefix, group 3 the rest: "IN1 := bB"
            // gives "IN1", ":=", "bB"; "JMPCN Done" gives "JMPCN", "", "Done"; an empty line gives
            // three empty groups.
            Match m = Regex.Match(stLine.Trim(), @"^(\S*)\s*(:=|=>|\(|\))?\s*(.*)$");
            var statement = (IILStatement)ComponentManager.Singleton.CreateInstance(ILStatementTypeGuid);
            statement.Operator = m.Groups[1].Value;
            statement.PreFix = m.Groups[2].Value;
            statement.Operand = new Operand(m.Groups[3].Value);
            // The postfix is always empty here, so GetIL reads back only operator, prefix and
            // operand.
            statement.PostFix = string.Empty;
            network.AppendILLine(statement);
         }
      }

      /// <summary>
      /// The prefix is joined straight onto the operand, so "IN1 := bB" reads back as "IN1 :=bB",
      /// and a line with no operator and no operand reads back as "".
      /// </summary>
      private static string GetIL(INetworkWithIL network) =>
         string.Join("\n", Enumerable.Range(0, network.ILLineCount).Select(i => network.GetILLine(i))
            .Select(l => (l.Operator + " " + l.PreFix + l.Operand.OperandExpr + l.PostFix).Trim()));

      /// <summary>The code of the object without its position and breakpoint pragmas.</summary>
      private static string GetCode(INWLImplementationObject impl) =>
         Regex.Replace(((ILanguageModelSnippetProvider)impl).GetImplementationSnippet(), @"\{[^}]*\}", "").Trim();

      /// <summary>The host creates a language's factory by its type guid and an object from it.</summary>
      private static INWLImplementationObject2 Create(Guid factoryTypeGuid)
      {
         var factory = (IImplementationObjectFactory2)ComponentManager.Singleton.CreateInstance(factoryTypeGuid);
         return (INWLImplementationObject2)factory.Create();
      }

      private static INetworkWithIL CreateILNetwork(string stText, out INWLImplementationObject2 impl)
      {
         // The object comes from its factory, and network 0 gets the given lines but is not yet
         // converted.
         impl = Create(ILFactoryTypeGuid);
         var network = (INetworkWithIL)impl.GetNetwork(0);
         SetIL(network, stText);
         return network;
      }

      [Fact]
      public void TheHostCreatesAnILObjectWhoseLinesBecomeADiagramAndCode()
      {
         INetworkWithIL network = CreateILNetwork("LD bStart\nAND bEnable\nST bMotor", out INWLImplementationObject2 impl);

         // Conversion succeeds here, so the network leaves IL (ILActive false), and the three
         // lines become one assign tree whose value is the AND box.
         network.ActivateFBD(Guid.Empty);

         Assert.False(network.ILActive);
         var assign = Assert.IsAssignableFrom<IBoxTreeAssign>(network.GetTree(0));
         Assert.Equal("bMotor", assign.Outputs.List.Single().OperandExpr);
         var box = Assert.IsAssignableFrom<IBoxTreeBox>(assign.RValue);
         Assert.Equal("AND", box.BoxType);
         Assert.Equal(new[] { "IN1", "IN2" }, box.InputParams.Names);
         Assert.Equal("bMotor := (bStart AND bEnable);", GetCode(impl));
      }

      [Fact]
      public void TheStructuredImplementationHoldsEachNetworksLabelAndParsedCode()
      {
         INetworkWithIL network = CreateILNetwork("LD bStart\nAND bEnable\nST bMotor", out INWLImplementationObject2 impl);
         network.ActivateFBD(Guid.Empty);
         // The label is set after conversion and comes out as a statement of its own, ahead of the
         // network's code.
         network.Label = "Start";

         ISequenceStatement result = ((IStructuredLanguageModelSnippetProvider)impl).GetStructuredImplementationSnippet(TestLanguageModelBuilder.Create());

         Assert.Equal(new[] { "Start:", "bMotor := (bStart AND bEnable);" }, result.Statements.Select(st => Regex.Replace(st.ToString(), @"\{[^}]*\}", "")));
      }

      [Fact]
      public void StoresSetsResetsAndJumpsBecomeOutputsWithTheirFlags()
      {
         // LDN negates the loaded value; S, R, STN and JMPCN each add one output to the same
         // assign, in line order.
         INetworkWithIL network = CreateILNetwork("LDN bA\nS bOn\nR bOff\nSTN bNot\nJMPCN Done", out INWLImplementationObject2 impl);

         network.ActivateFBD(Guid.Empty);

         var assign = Assert.IsAssignableFrom<IBoxTreeAssign>(network.GetTree(0));
         // The negation from LDN sits on the assign's value, not on any output.
         Assert.True(((IFlags2)assign.RValue.Flags).Negation2);
         IOperand[] outputs = assign.Outputs.List;
         Assert.Equal(new[] { "bOn", "bOff", "bNot", "Done" }, outputs.Select(o => o.OperandExpr));
         // Flags are checked by position: only S sets Set2, only R sets Reset, and STN and JMPCN
         // both carry Negation2.
         Assert.Equal(new[] { true, false, false, false }, outputs.Select(o => ((IFlags2)o.Flags).Set2));
         Assert.Equal(new[] { false, true, false, false }, outputs.Select(o => ((IFlags2)o.Flags).Reset));
         Assert.Equal(new[] { false, false, true, true }, outputs.Select(o => ((IFlags2)o.Flags).Negation2));
         Assert.True(outputs[3].Flags.Jump);
         // The IL lines keep their operands' flags: the outputs are copies.
         Assert.False(((IFlags2)network.GetILLine(2).Operand.Flags).Reset);
         // The loaded value goes through an implicit variable (named after the item's id, unset here) to each output.
         Assert.Equal(new[] { "__ImpVar-1 := NOT(bA);", "bOn S= __ImpVar-1;", "bOff R= __ImpVar-1;", "bNot := NOT(__ImpVar-1);", "JMP(NOT(__ImpVar-1)) Done;" },
            GetCode(impl).Split(new[] { "\r\n" }, StringSplitOptions.None));
      }

      [Fact]
      public void AnUnconditionalJumpLoadsTrue()
      {
         // A jump with no load before it still needs a value, so the diagram loads TRUE.
         INetworkWithIL network = CreateILNetwork("JMP Done", out INWLImplementationObject2 impl);

         network.ActivateFBD(Guid.Empty);

         var assign = Assert.IsAssignableFrom<IBoxTreeAssign>(network.GetTree(0));
         Assert.Equal("TRUE", ((IBoxTreeOperand)assign.RValue).Operand.OperandExpr);
         Assert.True(assign.Outputs.List.Single().Flags.Jump);
      }

      [Fact]
      public void LinesTheDiagramCannotShowLeaveTheNetworkInIL()
      {
         // The line "IN1 := bB" has a prefixed operand that the diagram can't show, so conversion
         // is refused.
         INetworkWithIL network = CreateILNetwork("LD bA\nIN1 := bB\nST bC", out INWLImplementationObject2 impl);

         network.ActivateFBD(Guid.Empty);

         // The network stays in IL with no items, and its lines are unchanged apart from GetIL's
         // spacing.
         Assert.True(network.ILActive);
         Assert.Equal(0, network.NetworkItemCount);
         Assert.Equal("LD bA\nIN1 :=bB\nST bC", GetIL(network));
      }

      [Fact]
      public void AnOperatorResultLeftUnstoredBeforeTheNextLoadBecomesATreeOfItsOwn()
      {
         // After "AND bB" nothing stores the result before "LD bC", so that result closes a tree
         // of its own; tree 0 is the bare AND box and tree 1 assigns to bD.
         INetworkWithIL network = CreateILNetwork("LD bA\nAND bB\nLD bC\nST bD", out INWLImplementationObject2 impl);

         network.ActivateFBD(Guid.Empty);

         Assert.Equal("AND", Assert.IsAssignableFrom<IBoxTreeBox>(network.GetTree(0)).BoxType);
         Assert.Equal("bD", Assert.IsAssignableFrom<IBoxTreeAssign>(network.GetTree(1)).Outputs.List.Single().OperandExpr);
      }

      [Fact]
      public void ADiagramChangedAfterConversionIsWrittenBackAsIL()
      {
         INetworkWithIL network = CreateILNetwork("LD bStart\nOR bJog\nST bMotor", out INWLImplementationObject2 impl);
         network.ActivateFBD(Guid.Empty);
         ((IBoxTreeAssign)network.GetTree(0)).Outputs.List[0].OperandExpr = "bPump";
         // After the edit the test clears ILValid before ActivateIL; the check below shows the IL
         // rewritten from the diagram, with bPump as the store target.
         network.ILValid = false;

         network.ActivateIL(Guid.Empty);

         Assert.True(network.ILActive);
         Assert.Equal("LD bStart\nOR bJog\nST bPump", GetIL(network));
      }

      [Fact]
      public void TheContentOptionChoosesTheFirstILLines()
      {
         var options = UserOptions(OptionsSubKey);

         // Each object reads the option when it is created. The option is set back to 0 before any
         // assertion, so a failed assert can't leave it changed.
         options["DefaultILContent"] = 1;
         string stEmptySyntax = GetIL((INetworkWithIL)Create(ILFactoryTypeGuid).GetNetwork(0));
         options["DefaultILContent"] = 2;
         string stCall = GetIL((INetworkWithIL)Create(ILFactoryTypeGuid).GetNetwork(0));
         options["DefaultILContent"] = 3;
         INetworkWithIL outOfRange = (INetworkWithIL)Create(ILFactoryTypeGuid).GetNetwork(0);
         options["DefaultILContent"] = 0;

         Assert.Equal("LD ???\nST ???", stEmptySyntax);
         Assert.Equal("CAL", stCall);
         // Value 3 gives a single line whose operator and operand are empty, which GetIL reads
         // back as "".
         Assert.Equal(1, outOfRange.ILLineCount);
         Assert.Equal("", GetIL(outOfRange));
      }

      [Fact]
      public void TheCustomizationOverridesTheILOptionAndDisablesFBD()
      {
         var ilFactory = (IImplementationObjectFactory2)ComponentManager.Singleton.CreateInstance(ILFactoryTypeGuid);
         var fbdFactory = (IImplementationObjectFactory2)ComponentManager.Singleton.CreateInstance(FBDFactoryTypeGuid);
         try
         {
            // IL availability is read first without the option, then with EnableIL set true.
            bool bWithoutOption = ilFactory.IsAvailable;
            UserOptions(EnableILSubKey)["EnableIL"] = true;
            bool bWithOption = ilFactory.IsAvailable;
            TestEngine3.Customization["NWL/ImplementationDisabledIL"] = true;
            TestEngine3.Customization["NWL/ImplementationDisabledFBD"] = true;

            Assert.False(bWithoutOption);
            Assert.True(bWithOption);
            // With the disable entries set, neither factory is available, even though EnableIL is
            // true.
            Assert.False(ilFactory.IsAvailable);
            Assert.False(fbdFactory.IsAvailable);
            TestEngine3.Customization["NWL/ImplementationDisabledIL"] = false;
            UserOptions(EnableILSubKey)["EnableIL"] = false;
            // Disabled-IL set to false makes IL available even with EnableIL false, so the
            // customization entry takes precedence over the option both ways.
            Assert.True(ilFactory.IsAvailable);
         }
         finally
         {
            // Customization and the option are shared by all tests, so both are restored even if
            // an assertion fails.
            TestEngine3.Customization.Clear();
            UserOptions(EnableILSubKey)["EnableIL"] = false;
         }
      }
   }
}
