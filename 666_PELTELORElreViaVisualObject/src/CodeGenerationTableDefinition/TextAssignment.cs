/*
 * Holds one text assignment for a table element: the element name, a member path, the text value
 * and a flag saying whether it is a text ID, plus a static check for text variable names.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition
{
	internal sealed class TextAssignment
	{
		private static readonly string[] TEXT_VARIABLES = { "m_StaticTexts.pstText", "m_StaticTexts.pstToolTip", "_pstTextId", "_pstTooltipId" };

		private string m_stElementName;
		private string m_stPath;
		private string m_stValue;
		private bool m_bTextID;

		//===== CONSTRUCTOR =====
		internal TextAssignment (string stElementName, string stPath, string stValue, bool bTextID)
		{
			m_stElementName = stElementName;
			m_stPath = stPath;
			m_stValue = stValue;
			m_bTextID = bTextID;
		}

		internal bool IsTextID
		{
			get
			{
				return m_bTextID;
			}
		}

		//===== PUBLIC INTERFACE =====
		internal string GetElementName ()
		{
			return m_stElementName;
		}
		internal string GetPath ()
		{
			return m_stPath;
		}
		internal string GetValue ()
		{
			return m_stValue;
		}
		
		/// <summary>
		/// Matches by suffix against TEXT_VARIABLES, so a.b.m_StaticTexts.pstToolTip counts as a
		/// text variable; stVariable must not be null.
		/// </summary>
		internal static bool IsTextVariable (string stVariable)
		{
			bool bIsTextVariable = false;
			int idx = 0;
			while (!bIsTextVariable && idx < TEXT_VARIABLES.Length)
			{
				if (stVariable.EndsWith(TEXT_VARIABLES[idx]))
				{
					bIsTextVariable = true;
				}
				else
				{
					idx++;
				}
			}
			return bIsTextVariable;
		}

		
	}
}
