/*
 * Turns x86-64 machine code into text lines through a native disassembler DLL, whose presence is
 * checked once in the static constructor. One overload reads an instruction from a stream, another
 * formats a given byte array, and DisassembleCodeBuffer walks a whole code stream, printing each
 * instruction, the source expression at each breakpoint and the string constant placed after each
 * call instruction. Every method shares one static output buffer and clears it before use.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Codex86_64
{
    public class Codex86_64Disassembler
    {
        /// <summary>
        /// The code treats the return value as the number of bytes decoded, with zero or less
        /// meaning the bytes were not decoded.
        /// </summary>
        [DllImportAttribute(".\\x86-64-Disassembler.dll", EntryPoint="Disassemble", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        extern static private int Disassemble(byte[] byInstruction, UInt32 uiInstructionLen, UInt32 uiInstructionAddress, StringBuilder sbOutputBuffer, int nBufferSize, Boolean bx86_64);

        /// <summary>
        /// Set once by the static constructor; while false, no method calls into the native DLL.
        /// </summary>
        static private bool s_bDllAvailable = false;
        /// <summary>
        /// Capacity 100 matches the nBufferSize passed to the native call.
        /// </summary>
        static private StringBuilder s_sbInstruction = new StringBuilder(100);

        static Codex86_64Disassembler()
        {
            s_bDllAvailable = false;

            if (AuthFile.Exists(".\\\\x86-64-Disassembler.dll"))
            {
                s_bDllAvailable = true;
            }
        }

        /// <summary>
        /// Returns the instruction length in bytes, with stLine holding the formatted line and
        /// codebytes the bytes read. It returns 0 with an empty line when the address is at or past
        /// the stream end or the DLL is missing. It moves the stream Position.
        /// </summary>
        static public int DisassembleInstruction(Stream streamCodeBuffer, UInt32 uiInstructionAddress, bool bBreakpoint, out string stLine, out byte[] codebytes)
        {
            string stBP = "  ";

            if (bBreakpoint)
            {
                stBP = "BP";
            }
            s_sbInstruction.Length = 0;
            stLine = string.Empty;
            codebytes = null;

            if (streamCodeBuffer.Length <= uiInstructionAddress) //end of pou buffer
            {
                return 0; 
            }

            int nInstructionBytes = 0;

            if (s_bDllAvailable)
            {
                // 15 bytes is the longest x86 instruction; near the stream end the bytes past it
                // stay zero.
                codebytes = new byte[15]; // maximum instructionlength
                streamCodeBuffer.Position = uiInstructionAddress;
                for (int i = 0; i < 15; i++)
                {
                    if (uiInstructionAddress+i < streamCodeBuffer.Length)
                    {
                        codebytes[i] = (byte)streamCodeBuffer.ReadByte(); // read the instruction into..
                    }
                }
                nInstructionBytes = Disassemble(codebytes, 15u, uiInstructionAddress, s_sbInstruction, 100, false);

                // create hexbytes string
                string stHex = string.Empty;
                for (int i = 0; i < nInstructionBytes; i++)
                {
                    stHex += string.Format("{0:X2}", codebytes[i]);
                }
                // For address 0x1A, no breakpoint and bytes 55 48 this gives "0000001A", a space,
                // two spaces, a space, "5548" padded to 20 columns, then ": " and the text.
                stLine = string.Format("{0:X8} {1} {2,-20}: {3}", uiInstructionAddress, stBP, stHex, s_sbInstruction.ToString());
            }
            return nInstructionBytes;
        }


        /// <summary>
        /// Returns false for an empty array, or when the decoded length differs from the array
        /// length, and then writes "????" as the text. Without the DLL it writes only address,
        /// marker and hex bytes and still returns true.
        /// </summary>
        static public bool DisassembleInstruction(byte[] byInstruction, UInt32 uiInstructionAddress, bool bBreakpoint, StringBuilder sb)
        {
            if (byInstruction.GetLength(0) <= 0)
                return false;
            
            string stBP = "  ";

            if (bBreakpoint)
                stBP = "BP";

            string stHex = string.Empty;
            for (int i = 0; i < byInstruction.Length; i++)
            {
                stHex += string.Format("{0:X2}", byInstruction[i]);
            }
            s_sbInstruction.Length = 0;

            if (s_bDllAvailable)
            {
                int nByteCount = Disassemble(byInstruction, (uint)byInstruction.Length, uiInstructionAddress, s_sbInstruction, 100, true);
                if (nByteCount > 0 && nByteCount == byInstruction.Length)
                {
                    sb.AppendFormat("{0:X8} {1} {2,-20}: {3}", uiInstructionAddress, stBP, stHex, s_sbInstruction.ToString());
                }
                else
                {
                    sb.AppendFormat("{0:X8} {1} {2,-20}: {3}", uiInstructionAddress, stBP, stHex, "????");
                    return false;
                }
            }
            else
            {
                sb.AppendFormat("{0:X8} {1} {2}", uiInstructionAddress, stBP, stHex);
            }
            return true;
        }

        /// <summary>
        /// Returns false without writing when the DLL is missing; otherwise it disassembles from
        /// address 0 to the stream end. lmService is used only to write the source expression at a
        /// breakpoint when cpou is given. The do-while runs at least once, so an empty stream
        /// yields one empty line.
        /// </summary>
        static public bool DisassembleCodeBuffer(Stream streamCodeBuffer, IBreakpointList bpTable, ICompiledPOU5 cpou, TextWriter tw, ILMServiceProvider lmService)
        {
            if (!s_bDllAvailable)
            {
                return false;
            }

            UInt32 uiInstructionAddress = 0;
            do
            {
                IBreakpoint bp = null;
                if (null!=bpTable)
                {
                    bp = bpTable.GetByCodePosition((int)uiInstructionAddress);
                }
                bool bBreakpoint = (null != bp);
                if (null!=cpou && null!=bp)
                {
                    ISourcePosition sp = ((ICompiledPOU)cpou).GetSourcePositionOfBreakpoint(bp);
                    ILMPreCompileSet tmplms; 
                    IExprement exprement = lmService.PreCompileSmartCodingService.FindExpressionAtSourcePosition(sp, Core.LanguageModel.WhatToFind.WF_NODEEXPRESSION, out tmplms);
                    if (null != exprement)
                    {
                        tw.WriteLine(exprement.ToString());
                    }
                   
                }

                string stLine;
                byte[] codebytes;
                int nInstructionLength = DisassembleInstruction(streamCodeBuffer, uiInstructionAddress, bBreakpoint, out stLine, out codebytes);
                
                tw.WriteLine(stLine);

                // special handling of a call instruction followed by a string constant
                if (codebytes != null && codebytes[0] == 0xE8) // call instruction
                {
                    // The 4 bytes after the E8 opcode are read little-endian as the size of a
                    // string stored right after the instruction; E8 10 00 00 00 gives 16 string
                    // bytes and an advance of 5 + 16 = 21.
                    BinaryReader br = new BinaryReader(new MemoryStream(codebytes, 1, nInstructionLength - 1));
                    UInt32 uiStringSize = br.ReadUInt32();

                    streamCodeBuffer.Position = uiInstructionAddress + nInstructionLength;
                    byte[] stringbytes =new BinaryReader(streamCodeBuffer).ReadBytes((int)uiStringSize);

                    string stString;
                    // A zero second byte is taken as UTF-16, otherwise the default code page
                    // applies; either way the last two bytes are dropped as a terminator.
                    if (stringbytes.Length >= 2 && stringbytes[1] == 0)
                    {
                        stString = Encoding.Unicode.GetString(stringbytes, 0, stringbytes.Length - 2);
                    }
                    else
                    {
                        stString = Encoding.Default.GetString(stringbytes, 0, stringbytes.Length - 2);
                    }
                    tw.WriteLine("stringconstant: " + stString);
                    nInstructionLength += (int)uiStringSize;
                }

                // Forces progress of at least one byte, so an undecoded byte cannot stall the
                // loop.
                if (nInstructionLength <= 0)
                {
                    nInstructionLength = 1;
                }
                uiInstructionAddress += (uint)nInstructionLength;
            }
            while (uiInstructionAddress < streamCodeBuffer.Length); 

            return true;
        }
    }
}
