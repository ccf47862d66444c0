using System;
using System.IO;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using Xunit;

namespace Compiler.Plugins.Tests
{
   public class Code386Tests
   {
      private static readonly Guid Code386TypeGuid = new Guid("{C746DD9C-011F-4ab9-A555-EB14C69F50CF}");

      /// <summary>The plug-ins (the code generators, the parts they reference) sit beside the tests.</summary>
      static Code386Tests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(Code386Tests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The compiler's steps for one POU: set up, initialize with the adapter and scope, generate.</summary>
      private static ICompiledPOU5 GeneratePou(ICodegenerator generator, ITargetSettings targetSettings, int nCalleeSize, int nScratchSize, IStatement body = null)
      {
         var signature = Mock.Of<ISignature3>(s => s.CalleeSize == nCalleeSize && s.Name == "PLC_PRG");
         var pou = new Mock<ICompiledPOU5>();
         pou.SetupAllProperties();
         pou.SetupGet(p => p.ScratchSize).Returns(nScratchSize);
         pou.SetupGet(p => p.Name).Returns("PLC_PRG");
         pou.SetupGet(p => p.ParseTree).Returns(Mock.Of<ISequenceStatement>());

         var code386 = (PELTELOR.ElreVia.Code386.Code386)generator;
         generator.Setup(targetSettings);
         TestCodeAdapter adapter = body == null ? new TestCodeAdapter(signature) : new BodyAdapter(signature, generator, body);
         adapter.CurrentPOU = pou.Object;
         code386.Initialize(adapter, Mock.Of<IScope>());
         code386.Generate(pou.Object, true);
         return pou.Object;
      }

      [Fact]
      public void CreatedByTypeGuidGeneratesTheFrameOfAPou()
      {
         var generator = (ICodegenerator)ComponentManager.Singleton.CreateInstance(Code386TypeGuid);

         ICompiledPOU5 pou = GeneratePou(generator, null, 16, 8);

         var code = Assert.IsType<PELTELOR.ElreVia.Code386.CompiledCode>(pou.CompiledCode);
         var listing = new StringWriter();
         Assert.True(code.GenerateDisassembly(listing));
         string[] lines = listing.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
         Assert.EndsWith("push ebp", lines[0]);
         Assert.EndsWith("mov ebp,esp", lines[1]);
         // The locals and the scratch memory are taken from the stack in one step.
         Assert.Contains(lines, line => line.EndsWith("sub esp,18h"));
         // The epilog gives the same memory back, leaves the frame and returns.
         int nLeave = Array.FindIndex(lines, line => line.EndsWith("leave"));
         Assert.EndsWith("add esp,18h", lines[nLeave - 1]);
         Assert.EndsWith("ret", lines[nLeave + 1]);
         byte[] bytes = new byte[2];
         Stream stream = ((ICompiledCode2)code).GetCode();
         stream.Position = 0;
         stream.Read(bytes, 0, 2);
         Assert.Equal(new byte[] { 0x55, 0x8B }, bytes);
      }
   
      /// <summary>The lines of the generated code's listing.</summary>
      private static string[] Listing(ICompiledPOU5 pou)
      {
         var listing = new StringWriter();
         ((PELTELOR.ElreVia.Code386.CompiledCode)pou.CompiledCode).GenerateDisassembly(listing);
         return listing.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
      }

      [Fact]
      public void WindowsStackAllocationProbesALargeFramePageByPage()
      {
         // The device's target settings ask for Windows stack allocation; every other setting keeps its default.
         var settings = new Mock<ITargetSettings>();
         settings.Setup(t => t.GetBoolValue(It.IsAny<string>(), It.IsAny<bool>()))
            .Returns((string stPath, bool bDefault) => stPath == CGConstants.TRG_WINDOWS_STACK_ALLOCATION || bDefault);
         settings.Setup(t => t.GetIntValue(It.IsAny<string>(), It.IsAny<int>())).Returns((string stPath, int nDefault) => nDefault);
         settings.Setup(t => t.GetStringValue(It.IsAny<string>(), It.IsAny<string>())).Returns((string stPath, string stDefault) => stDefault);
         var generator = (ICodegenerator)ComponentManager.Singleton.CreateInstance(Code386TypeGuid);

         string[] lines = Listing(GeneratePou(generator, settings.Object, 10000, 0));

         // The frame is not taken in one step: each 4096-byte page below the stack pointer is touched in turn.
         Assert.DoesNotContain(lines, line => line.EndsWith("sub esp,2710h"));
         Assert.Contains(lines, line => line.EndsWith("sub ecx,1000h"));
         Assert.Contains(lines, line => line.EndsWith("test [ecx],eax"));
         Assert.Contains(lines, line => line.EndsWith("mov esp,ecx"));
      }

      private static ILiteralExpression LintLiteral(long nValue)
      {
         var literal = new Mock<ILiteralExpression>();
         var value = literal.As<ILiteralValue>();
         value.SetupGet(v => v.KindOf).Returns(KindOfLiteral.SignedLong);
         value.SetupGet(v => v.SignedLong).Returns(nValue);
         value.SetupGet(v => v.UnsignedLong).Returns((ulong)nValue);
         literal.As<_IExpression>();
         literal.SetupGet(e => e.Type).Returns(Mock.Of<ICompiledType>(t => t.Class == TypeClass.T_LINT && t.DeRefType.Class == TypeClass.T_LINT));
         literal.SetupGet(e => e.IsLiteral).Returns(true);
         return literal.Object;
      }

      /// <summary>
      /// MIN(1, 2) of two LINTs: the right operand is pushed and the left one is compared with it, high half first. The
      /// code jumps to keep the left operand when it is less (jl), and takes the right one otherwise.
      /// </summary>
      [Fact]
      public void TheMinOfTwoLintsKeepsTheLeftOperandWhenItIsLess()
      {
         var operands = new[] { LintLiteral(1), LintLiteral(2) };
         var op = new Mock<IOperatorExpression>();
         op.SetupGet(o => o.Code).Returns(Operator.Min);
         op.SetupGet(o => o.Type).Returns(Mock.Of<ICompiledType>(t => t.Class == TypeClass.T_LINT && t.DeRefType.Class == TypeClass.T_LINT));
         op.SetupGet(o => o.Operands).Returns(operands);
         op.As<_IOperatorExpression>().SetupGet(o => o._OperandsList).Returns(operands.Cast<_IExpression>().ToList());
         var generator = (ICodegenerator)ComponentManager.Singleton.CreateInstance(Code386TypeGuid);

         string[] lines = Listing(GeneratePou(generator, null, 16, 8, Mock.Of<IExpressionStatement>(e => e.Expr == op.Object)));

         int nHigh = Array.FindIndex(lines, line => line.EndsWith("cmp ecx,[esp+4]"));
         int nLow = Array.FindIndex(lines, line => line.EndsWith("cmp eax,[esp]"));
         Assert.Matches(@":\s+jl\s", lines[nHigh + 1]);
         Assert.Matches(@":\s+jb\s", lines[nLow + 1]);
      }

      [Fact]
      public void FramePointerAddressAndAddWithCarryOnEaxAreEncodedInFull()
      {
         var cpu = new PELTELOR.ElreVia.Code386.CPU386(null, null, false) { CompiledCode = new PELTELOR.ElreVia.Code386.CompiledCode() };

         // [ebp] has no form without a displacement (mod=00, rm=101 is an absolute address), so a zero disp8 follows.
         var ms = new MemoryStream();
         cpu.CodeModRegRm(0, PELTELOR.ElreVia.Code386.Register.EBP, PELTELOR.ElreVia.Code386.Register.NONE, 0, 0, false, new BinaryWriter(ms));
         Assert.Equal(new byte[] { 0x45, 0x00 }, ms.ToArray());

         // adc eax,10000h, e.g. the high half of a 64-bit addition: opcode 15h with a 4-byte immediate.
         int i = cpu.CodeConstOp(Operator.Plus, TypeClass.T_DWORD, PELTELOR.ElreVia.Code386.Register.EAX, 0x10000, PELTELOR.ElreVia.Code386.OperatorFlags.AddWithCarry);
         Assert.Equal(new byte[] { 0x15, 0x00, 0x00, 0x01, 0x00 }, cpu.CompiledCode[i].Code);
      }

      [Fact]
      public void JumpTableFillsEverySlotOfALabelSharedByCaseValues()
      {
         // CASE 1, 3: ...; 2: ...  The table holds three 4-byte slots; the shared label lies 8 bytes past its end.
         var table = new PELTELOR.ElreVia.Code386.CompiledCode.JumpTable(TypeClass.T_DINT, 1, 3);
         table.AddLabel("A", 1);
         table.AddLabel("B", 2);
         table.AddLabel("A", 3);
         table.ResolveLabel(8, "A");
         Assert.Equal(new byte[] { 20, 0, 0, 0, 0, 0, 0, 0, 20, 0, 0, 0 }, table.Code);
      }
   }
}
