using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Code386
{
	internal class Codex86_32Disassembler
	{
		private readonly bool		bDllAvailable;
		private readonly ILMServiceProvider		LMServiceProvider;

		#region DllInterface
		[DllImport(@".\x86-64-Disassembler.dll", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi)]
		private static extern int Disassemble(byte[] byInstruction, uint uiInstructionLen, uint uiInstructionAddress, StringBuilder sbOutputBuffer, int nBufferSize, bool bx86_64);	// returns length of instruction

		#endregion
		
		private readonly StringBuilder	sbInstruction;

		public Codex86_32Disassembler(ILMServiceProvider lmServiceProvider)
		{
			this.LMServiceProvider = lmServiceProvider;
			this.sbInstruction = new StringBuilder(100);
			// The disassembler DLL is optional; when it is missing DisassembleCodeBuffer returns
			// false and DisassembleInstruction returns 0.
			this.bDllAvailable = AuthFile.Exists(@".\\x86-64-Disassembler.dll");
		}

		public bool DisassembleCodeBuffer(ICompileContext12 cin, Stream streamCodeBuffer, IBreakpointList bpTable, ICompiledPOU5 cpou, TextWriter tw)
		{
			if (this.bDllAvailable == false)
				return false;
			
			// start dissassemble from the very beginning until length of code buffer has been run through
			// take care also for breakpoint positions: if you run through a break position we need to insert a source code line
			if (cpou == null || bpTable == null)
				return false;
			
			uint	uiInstructionAddress = 0;
			uint	uiPOUStartAddress = 0;
			if (cpou.CompiledCode != null && cpou.CompiledCode.Location != null)
				uiPOUStartAddress = (uint)cpou.CompiledCode.Location.Offset;
			
			byte[]	lastcodebytes = null;
			while (true)
			{
				IBreakpoint	bp = null;
				if (bpTable != null)
					bp = bpTable.GetByCodePosition((int)uiInstructionAddress);
				bool	bBreakpoint = bp != null;
				if (bp != null)
				{
					ISourcePosition	spStatement = cpou.GetSourcePositionOfBreakpoint(bp);
					ILMPreCompileSet	preC;
					IExprement	exprFound = this.LMServiceProvider.PreCompileSmartCodingService.FindExpressionAtSourcePosition(spStatement, WhatToFind.Statement, out preC);
					
					if (exprFound != null)
					{
						// the following is a workaround for some buggy precompiles when the graphical language is enabled we need only the first line of an ST text - otherwise the source code mappings will kill your IDE
						string	statementText = exprFound.ToString();
						int	firstLineBreak = statementText.IndexOf('\r');
						int	lastLineBreak = statementText.LastIndexOf('\r');
						// Text is cut two characters after the first CR only when it spans more
						// than one line, keeping the first line and its CR LF.
						if (firstLineBreak >= 0 && firstLineBreak != lastLineBreak)
							statementText = statementText.Remove(firstLineBreak+2);
						
						tw.Write(statementText);
					}
				}

				// CAUTION: sbInstruction, stLine and codebytes are initialized and set in DisassembleInstruction
				string	stLine;
				byte[]	codebytes;
				// DisassembleInstruction clears the shared sbInstruction and sets stLine and
				// codebytes on every call; with no bytes left it returns 0 with codebytes null,
				// and the caller then steps one byte.
				int	iInstructionLen = DisassembleInstruction(streamCodeBuffer, uiInstructionAddress, uiPOUStartAddress, bBreakpoint, out stLine, out codebytes);
				tw.WriteLine(stLine);

				// workaround for string constants: call to StringCopy function comes with three asm instructions
				// push
				// call
				// add esp,8
				if (codebytes != null && codebytes[0] == 232)
				{
					// stringcopy call - take string data behind code and write it out
					// again: we cannot use dissassembler output because the string constant
					// is referred by an internal address instead of an absolute one!!!
					// codebytes[0] = 232 = push
					// then the next four bytes are the internal address of constant string
					// so we can take the length of the constant string from there
					
					// this is the length of the constant string
					uint	uiConstantLen = new BinaryReader(new MemoryStream(codebytes, 1, iInstructionLen-1)).ReadUInt32();
					
					// read back string data
					streamCodeBuffer.Position = uiInstructionAddress + iInstructionLen;
					byte[]	byData = new BinaryReader(streamCodeBuffer).ReadBytes((int)uiConstantLen);
					
					string	text;
					// A zero second byte is taken as UTF-16 text; in both decoded branches the
					// last two bytes are dropped as the terminator.
					if (byData.Length >= 2 && byData[1] == 0x00)
						text = Encoding.Unicode.GetString(byData, 0, byData.Length-2);
					 else if (byData.Length == 1)
						text = "Leerstring";
					 else
					 	text = Encoding.Default.GetString(byData, 0, byData.Length-2);
					tw.WriteLine("stringconstant: " + text);
					// The string data is skipped together with the instruction so that the next
					// loop step does not disassemble it as code.
					iInstructionLen += (int)uiConstantLen;
				}

				// An FF D0 right after an A1 load is treated as an indirect call through the
				// address just loaded; bytes 1 to 4 of that load give the data offset to look up.
				if (codebytes != null && codebytes.Length >= 2 && codebytes[0] == 0xff && codebytes[1] == 0xd0 && lastcodebytes != null && lastcodebytes[0] == 0xa1 && lastcodebytes.Length >= 5)
				{
					// The four bytes go into the union to read them back as one int in their
					// stored byte order, e.g. 10 00 00 00 gives 16.
					IntegerUnion	iu = new IntegerUnion();
					iu.m_byte0 = lastcodebytes[1];
					iu.m_byte1 = lastcodebytes[2];
					iu.m_byte2 = lastcodebytes[3];
					iu.m_byte3 = lastcodebytes[4];
					int	iCodeObjectOffset = iu.m_int0;
					
					// Workaround for implicit calls
					if (cin != null)
					{
						ISignature	sig = cin.GetSignature("IMPLICIT_FUNCTION_POINTERS");
						if (sig != null)
						{
							foreach (IVariable	var  in sig.All)
							{
								if (var.DataLocation != null && var.DataLocation.Offset == iCodeObjectOffset)
								{
									string[]	names = var.Name.Split(new string[] {"__"}, StringSplitOptions.None);
									
									// 4 name components are needed (prefix, signatureid, codeobjectid, crc)
									int	iSigId;
									// Names are split on "__" and must have exactly four parts,
									// the second an integer signature id; any other shape is
									// skipped without output.
									if (names.Length == 4 && int.TryParse(names[1], out iSigId))
									{
										ISignature	s = cin.GetSignatureById(iSigId);
										if (s != null)
										{
											string	orgName = s.OrgName;
											// A nested signature is printed as Parent.Child so the
											// call can be told apart from same-named members.
											if (s.ParentSignatureId != -1)
											{
												ISignature	parent = cin.GetSignatureById(s.ParentSignatureId);
												if (parent != null)
													orgName = parent.OrgName + "." + s.OrgName;
											}
											
											string	call = String.Format("{0}@{1}", orgName, s.LibraryPath);
											
											tw.WriteLine("call of signature: " + call);
										}
									}
								}
							}
						}
					}
				}

				// A zero or negative length still advances one byte, so undecodable bytes can
				// never stall the loop.
				if (iInstructionLen <= 0)
					iInstructionLen = 1;
				
				uiInstructionAddress += (uint)iInstructionLen;
				if (uiInstructionAddress >= streamCodeBuffer.Length)
					break;
				// Only the previous instruction is kept, which is all the implicit-call pattern
				// needs.
				lastcodebytes = codebytes;
			}

			return true;
		}

		public int DisassembleInstruction(Stream streamCodeBuffer, uint uiInstructionAddress, uint uiPOUStartAddress, bool bBreakpoint, out string stLine, out byte[] codebytes)
		{
			string	stBP = "  ";
			if (bBreakpoint)
				stBP = "BP";
			this.sbInstruction.Length = 0;
			stLine = string.Empty;
			codebytes = null;
			if (streamCodeBuffer.Length <= uiInstructionAddress)
				return 0;

			int	iInstructionLen = 0;
			
			if (this.bDllAvailable)
			{
				// at least fifteen bytes must be available to guarantee disassembling
				codebytes = new byte[15];
				streamCodeBuffer.Position = uiInstructionAddress;
				// fifteen bytes must be checked for length ("real" pou code is maybe less)
				// at this place we must check code buffer length before reading specific bytes into byte array to avoid accessing code behind buffer
				for (int i = 0; i < 15; i++)
				{
					// Bytes past the end of the stream stay zero instead of being read from beyond
					// the buffer.
					if (uiInstructionAddress + i < streamCodeBuffer.Length)
						codebytes[i] = (byte)streamCodeBuffer.ReadByte();
				}

				iInstructionLen = Disassemble(codebytes, 15, uiInstructionAddress, sbInstruction, 100, false);

				string	stCodeBytes = string.Empty;
				for (int i = 0; i < iInstructionLen; i++)
					stCodeBytes += String.Format("{0:X2}", codebytes[i]);

				// The address is printed POU-relative plus the POU start so it matches absolute
				// code addresses; "BP" marks a breakpoint position.
				stLine = String.Format("{0:X8} {1} {2,-20}: {3}", uiInstructionAddress + uiPOUStartAddress, stBP, stCodeBytes, this.sbInstruction.ToString());
			}

			return iInstructionLen;
		}
	}
}
