/*
 * Turns one configured filter criterion, given as a comma-separated list, into IEC declarations
 * and parameters: a count constant, a string array of the trimmed values, a pointer array filled
 * by a generated loop, and a UDINT array for historic alarms. Variable names are formed by
 * appending the criterion name to a prefix. When the configured value equals the "all" value or is
 * empty, the count stays 0. In that case the array declarations and the initialization are empty
 * strings and both array parameters are the literal 0.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	internal sealed class AlarmFilterCriterion : HistoricAlarmsCodeProvider
	{
		private string _stWhichFilterCriterion;
		private int _iCountFilterCriteria;
		private string[] _stFilterCriteria;
		private int _iMaxLenFilterCriteria;

		internal AlarmFilterCriterion(string stWhichFilterCriterion, 
			string stConfiguredValue, string stAllValue, bool bSupportsHistoricAlarms)
			: base (bSupportsHistoricAlarms)
		{
			_stWhichFilterCriterion = stWhichFilterCriterion;

			// Equals is called on stAllValue, so that value must not be null. For example,
			// configured "A, BC" with an all value of "*" splits into two entries.
			if (!stAllValue.Equals(stConfiguredValue) && !string.IsNullOrEmpty(stConfiguredValue))
			{
				_stFilterCriteria = stConfiguredValue.Split(',');

				_iCountFilterCriteria = _stFilterCriteria.Length;
			}

			// Starting at -1 means that no criteria gives 0 after the increment below. For
			// example, the trimmed entries "A" and "BC" give a maximum of 2, which becomes 3, so
			// the array is declared as STRING(3).
			_iMaxLenFilterCriteria = -1;

			for (int i=0; i<_iCountFilterCriteria; i++)
			{
				// Trimming in place makes the length measured here and the values written in the
				// declaration agree.
				_stFilterCriteria[i] = _stFilterCriteria[i].Trim();

				_iMaxLenFilterCriteria = Math.Max(_iMaxLenFilterCriteria, _stFilterCriteria[i].Length);
			}

			_iMaxLenFilterCriteria += 1;	// one for the terminating "\0"
		}

		private string ActiveAlarmsFilterCriteriaArray
		{	
			get 
			{
				return string.Format("m_as{0}", this._stWhichFilterCriterion); 
			}
		}

		private string ActiveAlarmsFilterCriteriaPointerArray
		{
			get
			{
				return string.Format("m_aps{0}", this._stWhichFilterCriterion); 
			}
		}

		private string HistoricAlarmsFilterCriteriaArray
		{
			get
			{
				return string.Format("m_audi{0}", this._stWhichFilterCriterion); 
			}
		}

		internal string ActiveAlarmsFilterCriteriaArrayParameter
		{	
			get 
			{
				if (0 == _iCountFilterCriteria)
				{
					return "0";
				}

				return string.Format("ADR({0})", this.ActiveAlarmsFilterCriteriaPointerArray);
			}
		}

		internal string HistoricAlarmsFilterCriteriaArrayParameter
		{	
			get 
			{
				if (0 == _iCountFilterCriteria)
				{
					return "0";
				}

				return string.Format("ADR({0})", this.HistoricAlarmsFilterCriteriaArray);
			}
		}


		internal string CountFilterCriteriaConstant
		{
			get
			{
				return string.Format("m_iCount{0}", this._stWhichFilterCriterion); 
			}
		}

		internal string CountFilterCriteriaDeclaration
		{
			get
			{
				// This declaration is produced even when the count is 0, for example "m_iCountX :
				// INT := 0;".
				return string.Format("{0} : INT := {1};", this.CountFilterCriteriaConstant, this._iCountFilterCriteria);
			}
		}

		internal string ActiveAlarmsFilterCriteriaArrayDeclaration
		{
			get
			{
				if (0 == _iCountFilterCriteria)
				{
					return string.Empty;
				}

				StringBuilder l_strInit = new StringBuilder();

				if (0 < this._iCountFilterCriteria)
				{
					l_strInit.Append(" := [");

					for (int i=0; i<_iCountFilterCriteria; i++)
					{
						if (0 < i)
						{
							l_strInit.Append(", ");
						}

						l_strInit.AppendFormat("'{0}'", this._stFilterCriteria[i]); 
					}

					l_strInit.Append("]");
				}

				// For example, criterion "Class" with "A" and "BC" gives "m_asClass :
				// ARRAY[0..m_iCountClass - 1] OF STRING(3) := ['A', 'BC'];". Values are placed
				// between single quotes unchanged.
				return string.Format("{0} : ARRAY[0..{1} - 1] OF STRING({2}){3};", this.ActiveAlarmsFilterCriteriaArray, 
					this.CountFilterCriteriaConstant, this._iMaxLenFilterCriteria, l_strInit); 
			}
		}

		internal string ActiveAlarmsFilterCriteriaPointerArrayDeclaration
		{
			get
			{
				if (0 == _iCountFilterCriteria)
				{
					return string.Empty;
				}

				return string.Format("{0} : ARRAY[0..{1} - 1] OF POINTER TO STRING;", 
					this.ActiveAlarmsFilterCriteriaPointerArray, this.CountFilterCriteriaConstant); 
			}
		}

		internal string HistoricAlarmsFilterCriteriaArrayDeclaration
		{
			get
			{
				if (0 == _iCountFilterCriteria)
				{
					return string.Empty;
				}

				return string.Format("{0} : ARRAY[0..{1} - 1] OF UDINT;", 
					this.HistoricAlarmsFilterCriteriaArray, this.CountFilterCriteriaConstant); 
			}
		}

		internal string ActiveAlarmsFilterCriteriaPointerArrayInitialization
		{
			get
			{
				if (0 == _iCountFilterCriteria)
				{
					return string.Empty;
				}

				// The loop bound is the literal count minus one. For example, two criteria give
				// FOR i := 0 TO 1, which points each m_aps entry at the m_as string with the same
				// index.
				return string.Format("\r\nFOR i := 0 TO {0} DO\r\n\t{1}[i] := ADR({2}[i]);\r\nEND_FOR", 
					(this._iCountFilterCriteria - 1), this.ActiveAlarmsFilterCriteriaPointerArray, 
					this.ActiveAlarmsFilterCriteriaArray); 
			}
		}
	}
}
