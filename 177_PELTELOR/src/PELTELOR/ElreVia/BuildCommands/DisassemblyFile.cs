/*
 * Writes the disassembly of every compiled POU in an application's compile context, including
 * sub-signature POUs, to a text writer. POUs without a code location are skipped. The rest are
 * ordered by a key that packs the code location's offset and area into a 64-bit value through a
 * shared union.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.IO;

namespace PELTELOR.ElreVia.BuildCommands
{
	public class DisassemblyFile
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="comcon"></param>
		public DisassemblyFile(ICompileContext13 comcon)
		{
			_comcon = comcon;
		}

		/// <summary>
		/// create key from code location
		/// </summary>
		/// <param name="cpou"></param>
		/// <returns></returns>
		private static UInt64 MakeKey(ICompiledPOU cpou)
		{
			if (cpou.CompiledCode != null && cpou.CompiledCode.Location != null)
			{
				// The union is static and reused on every call, so it is zeroed first to clear
				// bits left by a previous key.
				s_union.m_ulong = 0;
				s_union.m_int0 = cpou.CompiledCode.Location.Offset;
				s_union.m_ushort2 = cpou.CompiledCode.Location.Area;
				return s_union.m_ulong;
			}
			return 0;
		}
		static Int64Union s_union;

		/// <summary>
		/// get sorted POUs for disassembly file
		/// </summary>
		/// <returns></returns>
		private SortedList GetSortedPOUs()
		{
			SortedList sl = new SortedList();
			foreach (ISignature sig in _comcon.AllSignatures)
			{
				ICompiledPOU cpou = _comcon.GetCompiledPOUById(sig.Id);
				if (cpou != null && cpou.CompiledCode != null && cpou.CompiledCode.Location != null)
					sl.Add(MakeKey(cpou), cpou);
				foreach (ISignature subSig in sig.SubSignatures)
				{
					ICompiledPOU cpouSub = _comcon.GetCompiledPOUById(subSig.Id);
					if (cpouSub != null && cpouSub.CompiledCode != null && cpouSub.CompiledCode.Location != null)
						sl.Add(MakeKey(cpouSub), cpouSub);
				}
			}
			return sl;
		}
	
		/// <summary>
		/// Dump disassembly file
		/// </summary>
		/// <param name="sw"></param>
		public void Dump(StreamWriter sw)
		{
			string stDisassembly = string.Empty;
			foreach(ICompiledPOU cpou in GetSortedPOUs().Values)
			{
				// Each POU's text is followed by a line end and then one blank line.
				stDisassembly = _comcon.GetDisassembly(cpou);		
				sw.Write(stDisassembly);
				sw.WriteLine("");
				sw.WriteLine("");
			}
		}

		private string _stApplicationName = string.Empty;
		private ICompileContext13 _comcon;
	}
}
