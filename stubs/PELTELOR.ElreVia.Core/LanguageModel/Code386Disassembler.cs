// Stand-in for the host compiler's disassembler of 32-bit x86 instructions, which the 386 code generator (268)
// lists its compiled code with; the decoding is handed to the Iced package.
using System.Text;
using Iced.Intel;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public class Code386Disassembler
   {
      /// <summary>
      /// Writes the instruction at the start of code, placed at address nAddress, into sb; returns its length,
      /// 0 where the bytes are no valid instruction.
      /// </summary>
      public int DisassembleInstruction(byte[] code, int nAddress, StringBuilder sb, bool bSSE)
      {
         if (code == null || code.Length == 0)
            return 0;
         Iced.Intel.Decoder decoder = Iced.Intel.Decoder.Create(32, new ByteArrayCodeReader(code));
         decoder.IP = (ulong)(uint)nAddress;
         decoder.Decode(out Instruction instruction);
         if (instruction.IsInvalid)
            return 0;
         var output = new StringOutput();
         new IntelFormatter().Format(instruction, output);
         sb.Append(output.ToStringAndReset());
         return instruction.Length;
      }
   }
}
