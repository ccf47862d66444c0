using System;

namespace JalmeNia
{
	/// <summary>
	/// One code parameter ("C&lt;number&gt;" in the Params segment) of a PDB: its own entries, and the
	/// defaults of the parameter type and the select text group it references.
	/// </summary>
	public class PDBSegment_Code : PDBParameter
	{
		private int code;
		private PDBSegment_ParamType referencedDefaultParamTypeVar;
		private PDBSegment_TxtGroup referencedSelTxtGroupVar;

		public PDBSegment_Code(PDB enclosingPDB)
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = "C";
		}

		/// <summary>
		/// Resolves the parameter type (required) and the select text group (optional, a warning
		/// when missing) the code names.
		/// </summary>
		public override void EvaluateReferences()
		{
			PDBEntry foundEntry = GetEntry(ParameterTypeStr);
			if (foundEntry == null)
			{
				throw new ApplicationException("Error in code " + Code + " : no entry 'ParamType' found");
			}

			if (enclosingPDBVar.DefaultParamTypes == null || !enclosingPDBVar.DefaultParamTypes.HasChildSegment(foundEntry.AsString))
			{
				throw new ApplicationException("Error in code " + Code + " : could not find the DefaultParamType '" + foundEntry.AsString + "'");
			}

			referencedDefaultParamTypeVar = (PDBSegment_ParamType)enclosingPDBVar.DefaultParamTypes.GetChildSegment(foundEntry.AsString);
			referencedDefaultParamTypeVar.AddRelatedParameter(this);

			foundEntry = GetEntry(SelTxtRefStr);
			if (foundEntry != null)
			{
				if (enclosingPDBVar.SelTxtGroups != null && enclosingPDBVar.SelTxtGroups.HasChildSegment(foundEntry.AsString))
				{
					referencedSelTxtGroupVar = (PDBSegment_TxtGroup)enclosingPDBVar.SelTxtGroups.GetChildSegment(foundEntry.AsString);
					referencedSelTxtGroupVar.AddRelatedParameter(this);
				}
				else
				{
					enclosingPDBVar.logWriter.Log((int)LogWriter.Level.Warning, "Code " + Code + " : could not create reference to a SelektTextGroup");
				}
			}

			base.EvaluateReferences();
		}

		public override void WriteTo(System.IO.StreamWriter strWriter, string indentationValue, string currentIndentation)
		{
			strWriter.WriteLine(currentIndentation + "C" + Code);
			strWriter.WriteLine(currentIndentation + "{");
			WriteEntriesTo(strWriter, currentIndentation + indentationValue);
			WriteConditionedChildSegmentsTo(strWriter, indentationValue, currentIndentation + indentationValue);
			strWriter.WriteLine(currentIndentation + "}");
		}

		/// <summary>
		/// An own entry, else the default of the referenced parameter type.
		/// </summary>
		public override bool HasOwnOrReferencedEntry(object key)
		{
			return HasEntry(key) || (referencedDefaultParamTypeVar != null && referencedDefaultParamTypeVar.HasEntry(key));
		}

		public override PDBEntry GetOwnOrReferencedEntry(object key)
		{
			PDBEntry entry = GetEntry(key);
			if (entry == null && referencedDefaultParamTypeVar != null)
			{
				entry = referencedDefaultParamTypeVar.GetEntry(key);
			}

			return entry;
		}

		/// <summary>
		/// The key of a code parameter and its subcode, e.g. (17, 1) gives "C00017_001"; the padding
		/// keeps the string order equal to the numeric order.
		/// </summary>
		public static string IdentifierStringFrom(int code, int subCode)
		{
			return "C" + code.ToString().PadLeft(5, '0') + "_" + subCode.ToString().PadLeft(3, '0');
		}

		protected override void LogStartOfSegment()
		{
			enclosingPDBVar.logWriter.Log((int)LogWriter.Level.Info, numberOfLineWithOpeningBraceVar, "C" + Code + " {");
		}

		protected override void LogEndOfSegment()
		{
			enclosingPDBVar.logWriter.Log((int)LogWriter.Level.Info, numberOfLineWithClosingBraceVar, "} C" + Code + " / " + EntryCount + " entries");
		}

		public int Code
		{
			get { return code; }
			set
			{
				code = value;
				labelVar = "C" + value;
			}
		}

		public bool HasSelTxtRef
		{
			get { return HasEntry(SelTxtRefStr); }
		}

		public PDBSegment_ParamType ReferencedDefaultParamType
		{
			get { return referencedDefaultParamTypeVar; }
		}

		public PDBSegment_TxtGroup ReferencedSelTxtGroup
		{
			get { return referencedSelTxtGroupVar; }
		}
	}
}
