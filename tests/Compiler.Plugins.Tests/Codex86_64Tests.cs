using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Codex86_64;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using Xunit;

namespace Compiler.Plugins.Tests
{
   public class Codex86_64Tests
   {
      private static readonly Guid RelocationAreaTypeGuid = new Guid("{08539BA4-DBB3-469d-9743-B026F95BB155}");

      static Codex86_64Tests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(Codex86_64Tests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      [Fact]
      public void RelocationsOfAPiecePlacedBehindAnotherMoveWithItAndAreDumped()
      {
         // The host's storage creates the relocation area of stored x86-64 code by its type guid.
         var area = (RelocationArea)ComponentManager.Singleton.CreateInstance(RelocationAreaTypeGuid);
         area.AppendRelocation(4);
         var piece = new RelocationArea(2);
         piece.AppendRelocation(0);
         piece.AppendCallRelocation(20, 7);

         piece.AddOffset(100);
         area.AppendRelocations(piece);

         var dump = new MemoryStream();
         area.Dump(new BinaryWriter(dump));
         var reader = new BinaryReader(new MemoryStream(dump.ToArray()));
         Assert.Equal(3, reader.ReadInt32());
         Assert.Equal(new[] { 4, 100, 120 }, new[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() });
      }

      [Fact]
      public void DuplicateKeepsTheCalledSignatureAndIsMovedApart()
      {
         var area = new RelocationArea(1);
         area.AppendCallRelocation(8, 42);

         RelocationArea copy = area.Duplicate();
         copy.AddOffset(16);

         var call = Assert.IsType<CallRelocation>(copy.Get(0));
         Assert.Equal(42, call.SignatureToCallId);
         Assert.Equal(24, call.Offset);
         Assert.Equal(8, area.Get(0).Offset);
         Assert.Equal(1, copy.Area);
      }

      /// <summary>Case values 1 and 3 share one label: both slots of the jump table get its offset.</summary>
      [Fact]
      public void AJumpTableSendsEveryCaseValueOfASharedLabelToIt()
      {
         var table = new JumpTable(TypeClass.T_DINT, 1, 3);
         table.AddLabel("CASE_A", 1);
         table.AddLabel("CASE_B", 2);
         table.AddLabel("CASE_A", 3);

         Assert.True(table.ResolveLabel(4, "CASE_A"));
         Assert.True(table.ResolveLabel(8, "CASE_B"));

         var code = new MemoryStream();
         table.WriteCode(new BinaryWriter(code));
         var reader = new BinaryReader(new MemoryStream(code.ToArray()));
         Assert.Equal(new[] { 16, 20, 16 }, new[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() });
      }

      /// <summary>The compiler's steps for one POU with an x86-64 generator: initialize with the adapter, generate.</summary>
      private static ICompiledPOU5 GenerateX64Pou(ICodegenerator generator, int nCalleeSize, int nScratchSize, IStatement body = null)
      {
         var signature = Mock.Of<ISignature3>(s => s.CalleeSize == nCalleeSize && s.Name == "PLC_PRG");
         var pou = new Mock<ICompiledPOU5>();
         pou.SetupAllProperties();
         pou.SetupGet(p => p.ScratchSize).Returns(nScratchSize);
         pou.SetupGet(p => p.Name).Returns("PLC_PRG");
         pou.SetupGet(p => p.ParseTree).Returns(Mock.Of<ISequenceStatement>());
         pou.As<ICompiledPOU10>().Setup(p => p.GetFlag(It.IsAny<CompiledPOUFlags>())).Returns(false);
         TestCodeAdapter adapter = body == null ? new TestCodeAdapter(signature) : new BodyAdapter(signature, generator, body);
         adapter.CurrentPOU = pou.Object;
         adapter.Areas = new[] { Mock.Of<IArea>(a => a.Index == 3 && a.Flags == (DataSegmentFlags.ReadWrite | DataSegmentFlags.INSTANCE)) };

         generator.Setup(null);
         ((dynamic)generator).Initialize(adapter, Mock.Of<IScope>());
         ((dynamic)generator).Generate(pou.Object, true);
         Assert.Empty(adapter.Errors);
         return pou.Object;
      }

      private static ILiteralExpression DintLiteral(long nValue)
      {
         var literal = new Mock<ILiteralExpression>();
         var value = literal.As<ILiteralValue>();
         value.SetupGet(v => v.KindOf).Returns(KindOfLiteral.SignedLong);
         value.SetupGet(v => v.SignedLong).Returns(nValue);
         literal.SetupGet(e => e.Type).Returns(Mock.Of<ICompiledType>(t => t.Class == TypeClass.T_DINT && t.DeRefType.Class == TypeClass.T_DINT));
         literal.SetupGet(e => e.IsLiteral).Returns(true);
         literal.Setup(e => e.Literal(It.IsAny<IScope>())).Returns(value.Object);
         return literal.Object;
      }

      /// <summary>
      /// CASE 5 OF 3..7: the range takes its bounds: the code leaves it only for a value below 3 (jl) or above 7 (jg).
      /// </summary>
      [Theory]
      [InlineData(typeof(PELTELOR.ElreVia.Codex86_64.V351400.Codex86_64_V351400))]
      [InlineData(typeof(PELTELOR.ElreVia.Codex86_64.V351320.Codex86_64_V351320))]
      public void ACaseRangeTakesItsBounds(Type generatorType)
      {
         var generator = (ICodegenerator)Activator.CreateInstance(generatorType, new TestCompilerVersionManager(),
            new TestTargetSettingsProvider(), new TestLMServiceProvider());
         var range = Mock.Of<ICaseRangeExpression>(r => r.Low == DintLiteral(3) && r.High == DintLiteral(7) && r.Type.Class == TypeClass.T_DINT);
         var label = Mock.Of<ICaseLabelStatement>(l => l.cases == new IExpression[] { range });
         var casest = Mock.Of<ICaseStatement>(c => c.Switch == DintLiteral(5)
            && c.Cases == new[] { Mock.Of<ICase>(k => k.Label == label && k.Controlled == Mock.Of<ISequenceStatement>()) });

         string[] lines = Listing(GenerateX64Pou(generator, 16, 8, casest)).Split('\n').Select(line => line.Trim()).ToArray();

         int nLow = Array.FindIndex(lines, line => Regex.IsMatch(line, "83F[8-F]03$"));
         int nHigh = Array.FindIndex(lines, line => Regex.IsMatch(line, "83F[8-F]07$"));
         Assert.Matches("(7C[0-9A-F]{2}|0F8C[0-9A-F]{8})$", lines[nLow + 1]);
         Assert.Matches("(7F[0-9A-F]{2}|0F8F[0-9A-F]{8})$", lines[nHigh + 1]);
      }

      /// <summary>MUX(1, 10, 20, 30) gives 20: each candidate's test jumps to the next one when the selector differs (jne).</summary>
      [Theory]
      [InlineData(typeof(PELTELOR.ElreVia.Codex86_64.V351500.Codex86_64_V351500), Operator.Mux)]
      [InlineData(typeof(PELTELOR.ElreVia.Codex86_64.V351400.Codex86_64_V351400), Operator.Sel)]
      public void AMuxTakesTheCandidateOfItsSelector(Type generatorType, Operator mux)
      {
         var generator = (ICodegenerator)Activator.CreateInstance(generatorType, new TestCompilerVersionManager(),
            new TestTargetSettingsProvider(), new TestLMServiceProvider());
         var op = Mock.Of<IOperatorExpression>(o => o.Code == mux && o.Type.Class == TypeClass.T_DINT && o.Type.DeRefType.Class == TypeClass.T_DINT
            && o.Operands == new IExpression[] { DintLiteral(1), DintLiteral(10), DintLiteral(20), DintLiteral(30) });

         string[] lines = Listing(GenerateX64Pou(generator, 16, 8, Mock.Of<IExpressionStatement>(e => e.Expr == op))).Split('\n').Select(line => line.Trim()).ToArray();

         int nFirst = Array.FindIndex(lines, line => Regex.IsMatch(line, "83F[8-F]00$"));
         Assert.Matches("(75[0-9A-F]{2}|0F85[0-9A-F]{8})$", lines[nFirst + 1]);
      }

      private static ILiteralExpression BoolLiteral(bool bValue)
      {
         var literal = new Mock<ILiteralExpression>();
         var value = literal.As<ILiteralValue>();
         value.SetupGet(v => v.KindOf).Returns(KindOfLiteral.Bool);
         value.SetupGet(v => v.Bool).Returns(bValue);
         literal.SetupGet(e => e.Type).Returns(Mock.Of<ICompiledType>(t => t.Class == TypeClass.T_BOOL && t.DeRefType.Class == TypeClass.T_BOOL));
         literal.SetupGet(e => e.IsLiteral).Returns(true);
         literal.Setup(e => e.Literal(It.IsAny<IScope>())).Returns(value.Object);
         return literal.Object;
      }

      /// <summary>
      /// TRUE OR_ELSE FALSE skips the right operand when the left one is true (jne); TRUE AND_THEN FALSE skips it when the
      /// left one is false (je).
      /// </summary>
      [Theory]
      [InlineData(Operator.OR_ELSE, "(75[0-9A-F]{2}|0F85[0-9A-F]{8})$")]
      [InlineData(Operator.AND_THEN, "(74[0-9A-F]{2}|0F84[0-9A-F]{8})$")]
      public void AShortCircuitSkipsItsRightOperandOnlyWhenTheLeftOneDecides(Operator shortCircuit, string stSkip)
      {
         var generator = new PELTELOR.ElreVia.Codex86_64.V351410.Codex86_64_V351410(new TestCompilerVersionManager(),
            new TestTargetSettingsProvider(), new TestLMServiceProvider());
         var op = Mock.Of<IOperatorExpression>(o => o.Code == shortCircuit && o.Type.Class == TypeClass.T_BOOL && o.Type.DeRefType.Class == TypeClass.T_BOOL
            && o.Operands == new IExpression[] { BoolLiteral(true), BoolLiteral(false) });

         string[] lines = Listing(GenerateX64Pou(generator, 16, 8, Mock.Of<IExpressionStatement>(e => e.Expr == op))).Split('\n').Select(line => line.Trim()).ToArray();

         int nLeft = Array.FindIndex(lines, line => Regex.IsMatch(line, "83F[8-F]00$"));
         Assert.Matches(stSkip, lines[nLeft + 1]);
      }

      /// <summary>Each compiler version's generator makes the frame of a POU.</summary>
      [Theory]
      [InlineData(typeof(PELTELOR.ElreVia.Codex86_64.V351500.Codex86_64_V351500))]
      [InlineData(typeof(PELTELOR.ElreVia.Codex86_64.V351410.Codex86_64_V351410))]
      [InlineData(typeof(PELTELOR.ElreVia.Codex86_64.V351400.Codex86_64_V351400))]
      [InlineData(typeof(PELTELOR.ElreVia.Codex86_64.V351320.Codex86_64_V351320))]
      public void EachVersionsGeneratorGeneratesTheFrameOfAPou(Type generatorType)
      {
         var generator = (ICodegenerator)Activator.CreateInstance(generatorType, new TestCompilerVersionManager(),
            new TestTargetSettingsProvider(), new TestLMServiceProvider());

         ICompiledPOU5 pou = GenerateX64Pou(generator, 16, 8);

         var code = Assert.IsType<CompiledCode>(pou.CompiledCode);
         var listing = new StringWriter();
         Assert.True(code.GenerateDisassembly(listing));
         string[] lines = listing.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
         Assert.EndsWith("55", lines[0]);
         Assert.EndsWith("488BEC", lines[1]);
         // The callee area and the scratch memory (24 bytes) are taken in one step, rounded up to keep the stack
         // 16-byte aligned; the epilog gives the same memory back, leaves the frame and returns.
         Assert.EndsWith("4883EC20", lines[2].Trim());
         int nLeave = Array.FindIndex(lines, line => line.EndsWith("C9"));
         Assert.Contains(lines.Take(nLeave), line => line.EndsWith("4883C420"));
         Assert.EndsWith("C3", lines[nLeave + 1]);
      }

      /// <summary>A conversion that x86-64 code does not do inline calls the runtime's helper of its width.</summary>
      [Fact]
      public void AConversionFromAStringCallsTheHelperOfTheTargetsWidth()
      {
         var generator = new PELTELOR.ElreVia.Codex86_64.V351500.Codex86_64_V351500(new TestCompilerVersionManager(),
            new TestTargetSettingsProvider(), new TestLMServiceProvider());
         generator.Initialize(new TestCodeAdapter(Mock.Of<ISignature3>()), Mock.Of<IScope>());
         string stFunction = null;
         TypeClass tcWith = TypeClass.T_UNKNOWN;

         Assert.True(generator.NeedsExternalFunctionCall(Mock.Of<IConversionExpression>(c => c.From == TypeClass.T_STRING && c.To == TypeClass.T_LINT), ref stFunction, ref tcWith));
         Assert.Equal(CGConstants.string_to_any64, stFunction);
         Assert.Equal(TypeClass.T_LINT, tcWith);

         Assert.True(generator.NeedsExternalFunctionCall(Mock.Of<IConversionExpression>(c => c.From == TypeClass.T_STRING && c.To == TypeClass.T_INT), ref stFunction, ref tcWith));
         Assert.Equal(CGConstants.string_to_any32, stFunction);
         Assert.Equal(TypeClass.T_INT, tcWith);

         // REAL to LREAL is done by the FPU: no helper, and the names handed in stay as they are.
         Assert.False(generator.NeedsExternalFunctionCall(Mock.Of<IConversionExpression>(c => c.From == TypeClass.T_REAL && c.To == TypeClass.T_LREAL), ref stFunction, ref tcWith));
         Assert.Equal(CGConstants.string_to_any32, stFunction);
      }

      private static readonly Guid CompilerVersionProxyTypeGuid = new Guid("{976AE257-C47E-4874-B5E9-5090FB4B8D5B}");

      /// <summary>
      /// The host's compiler creates the x86-64 code generator by its type guid: the proxy takes the generator of the
      /// compiler version in use and generates the POU through it.
      /// </summary>
      [Fact]
      public void CreatedByTypeGuidTheProxyGeneratesAPouWithTheGeneratorOfTheCompilerVersion()
      {
         var generator = (IX8664Codegenerator)ComponentManager.Singleton.CreateInstance(CompilerVersionProxyTypeGuid);

         ICompiledPOU5 pou = GenerateX64Pou(generator, 16, 8);

         var code = Assert.IsType<CompiledCode>(pou.CompiledCode);
         var listing = new StringWriter();
         Assert.True(code.GenerateDisassembly(listing));
         Assert.Contains("4883EC20", listing.ToString());
         // A breakpoint finds the floating-point state in the register the newest generator keeps it in.
         Assert.Equal((int)Registername.R11, generator.FloatingGPRegister);
      }

      /// <summary>A compiler version manager at a fixed version.</summary>
      private static ICompilerVersionManager6 CompilerAt(Version version)
      {
         var manager = new Mock<ICompilerVersionManager6>();
         manager.Setup(m => m.CompilerVersionGreaterEq(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<int>(), It.IsAny<int>()))
            .Returns((int nMajor, int nMinor, int nServicePack, int nPatch) => version >= new Version(nMajor, nMinor, nServicePack, nPatch));
         return manager.Object;
      }

      /// <summary>The proxy takes the generator of the compiler version in use: from 3.5.15 on the newest, which tells
      /// the compiler its largest primitive type; a 3.5.13 compiler gets the generator of its own version, which does not.</summary>
      [Fact]
      public void TheProxyTakesTheGeneratorOfAnOlderCompilerVersion()
      {
         var newest = new CompilerVersionProxy(CompilerAt(new Version(3, 5, 15, 0)), new TestTargetSettingsProvider(), new TestLMServiceProvider());
         var older = new CompilerVersionProxy(CompilerAt(new Version(3, 5, 13, 20)), new TestTargetSettingsProvider(), new TestLMServiceProvider());

         Assert.True(newest.TryGetIntProperty(CodegeneratorIntProperty.cgpLargestPrimitiveType, out int nLargest));
         Assert.Equal(32, nLargest);
         Assert.False(older.TryGetIntProperty(CodegeneratorIntProperty.cgpLargestPrimitiveType, out _));
         Assert.Contains("4883EC20", Listing(GenerateX64Pou(older, 16, 8)));
      }

      private static string Listing(ICompiledPOU5 pou)
      {
         var listing = new StringWriter();
         ((CompiledCode)pou.CompiledCode).GenerateDisassembly(listing);
         return listing.ToString();
      }
   }
}
