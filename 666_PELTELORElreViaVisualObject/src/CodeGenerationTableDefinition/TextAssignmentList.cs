/*
 * Turns a list of TextAssignment entries into two parallel arrays of generated code.
 * GetDeclarations declares one string constant per entry, and GetAssignments stores the address of
 * each constant into the matching table element. Both methods name entry i GEN_Instance_(i+1), so
 * the list must not change between the two calls, or the addresses would point at the wrong text.
 * Both return null for an empty list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	/// <summary>
	/// "Messages" in a table always refer to another element!
	/// This class contains all parts necessary to generate code for this reference.
	/// </summary>
	internal sealed class TextAssignmentList : List<TextAssignment>
	{
		private string GetGeneratedInstanceName(int iWhichAssigmnent)
		{
			StringBuilder sbGenInstanceName = new StringBuilder();
			// Numbering starts at 1, so entry 0 becomes GEN_Instance_1.
			sbGenInstanceName.Append("GEN_Instance_").Append(iWhichAssigmnent + 1);
		    return sbGenInstanceName.ToString();
		}


		internal string[] GetDeclarations ()
		{
			string[] arrDecls = null;
			StringBuilder sbDecl = null;
			TextAssignment txtM = null;
			string stV = null;
			string stGenInstanceName = null;
			int countLists = this.Count;
			if (0 < countLists)
			{
				arrDecls = new string[countLists];
				for (int i = 0; i < countLists; i++)
				{
					txtM = this[i];
					stV = txtM.GetValue();
					sbDecl = new StringBuilder();
					stGenInstanceName = GetGeneratedInstanceName(i);
				    bool bDeclareWSTRING = false;
                    if (CompilerVersions.GE_V35_9_30 && Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 9, 30)
                        && VisualOptionsWatcher.Singleton.UseUnicodeStrings)
                    {
                        if(CompilerVersions.GE_V35_11_10)
                        {
				            if(!txtM.IsTextID)
                            {
				                bDeclareWSTRING = true;
                            }
                        } else {
                            bDeclareWSTRING = true;
                        }
                    }
				    if(bDeclareWSTRING) {
				        sbDecl.Append(stGenInstanceName).Append(" : WSTRING(");
				        // The declared length is the length of the raw value, taken before
				        // MakeIecString, so a 5-character value gives WSTRING(5).
				        sbDecl.Append(stV.Length).Append(") := \"");
				        sbDecl.Append(Utilities.MakeIecString(stV, true)).Append("\";");
				    } else {
				        sbDecl.Append(stGenInstanceName).Append(" : STRING(");
				        sbDecl.Append(stV.Length).Append(") := '");
				        sbDecl.Append(Utilities.MakeIecString(stV, false)).Append("';");
				    }
					arrDecls[i] = sbDecl.ToString();
				}
			}
			return arrDecls;
		}

		/// <summary>
		/// colIdx2colIdxRespectingSelection must contain every column index found in the element
		/// names; otherwise the dictionary lookup throws.
		/// </summary>
		internal string[] GetAssignments(Dictionary<int, int> colIdx2colIdxRespectingSelection)
		{
            System.Diagnostics.Debug.Assert(colIdx2colIdxRespectingSelection != null, "colIdx2colIdxRespectingSelection != null");
			string[] arrAssignments = null;
			StringBuilder sbAssi = null;
			TextAssignment txtM = null;
			string stElem = null;
			string stGenInstanceName = null;
			int countLists = this.Count;
			if (0 < countLists)
			{
				arrAssignments = new string[countLists];
				for (int i = 0; i < countLists; i++)
				{
					txtM = this[i];
					stElem = txtM.GetElementName();
					sbAssi = new StringBuilder();
                    if (CompilerVersions.GE_V35_4)
                    {
                        // This branch expects each element name to start with Columns.Column.[
                        // followed by digits, because it reads digits from offset 16 without
                        // checking the prefix.
                        const string s_columnRow = "Columns.Column.[";
                        int startColIndexString = s_columnRow.Length;
                        int countColIdxTokens = 0;
                        for(; char.IsNumber(stElem[startColIndexString + countColIdxTokens]); countColIdxTokens++);
                        string stColIdx = stElem.Substring(startColIndexString, countColIdxTokens);
                        int iColIndex = Int32.Parse(stColIdx);
                        // For Columns.Column.[3].Template with 3 mapped to 1, this gives
                        // mTempElemsSimple1].Template, and the next replacement turns that into
                        // mTempElemsSimple1[{0}].
                        stElem = stElem.Replace("Columns.Column.[" + stColIdx, "mTempElemsSimple" + colIdx2colIdxRespectingSelection[iColIndex]);
                    } else {
                        stElem = stElem.Replace("Columns.Column.[", "mTempElemsSimple");
                    }
					stElem = stElem.Replace("].Template", "[{0}].");
					stGenInstanceName = GetGeneratedInstanceName(i);
					sbAssi.Append(stElem).Append(txtM.GetPath());
					// Entry i takes the address of the constant declared at the same position, so
					// entry 0 ends with := ADR(GEN_Instance_1);.
					sbAssi.Append(" := ADR(").Append(stGenInstanceName).Append(");");
					arrAssignments[i] = sbAssi.ToString();
				}
			}
			return arrAssignments;
		}
	}
}
